/*
 * Encrypts and decrypts byte arrays with AES-128 in CBC mode and PKCS7 padding, using a key built
 * straight from a password string. Encrypt puts a fresh random 16-byte IV in front of the
 * ciphertext, and Decrypt reads the IV back from those first 16 bytes. The two methods therefore
 * work only as a pair, on that layout and with the same password.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;

public class AesCrypto
{
	private static AesCryptoServiceProvider CreateAes(string password)
	{
		AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		// The key is the first 16 UTF-8 bytes of the password, padded with zeros. For example,
		// "abc" gives 3 bytes followed by 13 zeros, and any bytes after the 16th are ignored.
		byte[] src = Encoding.UTF8.GetBytes(password);
		byte[] dst = new byte[16];
		for (int i = 0; i < 16; i++) {
			if (i < src.Length) {
				dst[i] = src[i];
			} else {
				dst[i] = 0;
			}
		}
		aes.Key = dst;
		return aes;
	}
	public static byte[] Encrypt(byte[] byteArray, string password)
	{
		AesCryptoServiceProvider aes = CreateAes(password);
		// 初期ベクトルをランダムに作成
		aes.GenerateIV();
		using (var encryptedStream = new MemoryStream()) {
			// 初期ベクトルを書き込む
			encryptedStream.Write(aes.IV, 0, 16);
			// byteArrayの暗号化
			using (var encryptor = aes.CreateEncryptor())
			using (var cryptoStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write)) {
				// The output is the IV followed by the padded ciphertext. A 20-byte input gives 16
				// + 32 = 48 bytes, and an empty input gives 16 + 16 = 32.
				cryptoStream.Write(byteArray, 0, byteArray.Length);
				cryptoStream.FlushFinalBlock();
				return encryptedStream.ToArray();
			}
		}
	}
	public static byte[] Decrypt(byte[] byteArray, string password)
	{
		AesCryptoServiceProvider aes = CreateAes(password);
		using (var encryptedStream = new MemoryStream()) {
			// 暗号化されたデータの解析
			encryptedStream.Write(byteArray, 0, byteArray.Length);
			// 初期ベクトルを取得
			byte[] iv = new byte[16];
			// Writing left the stream position at the end, so it must be moved back to 0 before
			// the IV can be read.
			encryptedStream.Seek(0, SeekOrigin.Begin);
			encryptedStream.Read(iv, 0, 16);
			aes.IV = iv;
			// 本文を取得
			byteArray = new byte[encryptedStream.Length - 16];
			// After the IV read, the position is 16, so this reads the body. Input shorter than 16
			// bytes makes the array length negative and throws.
			encryptedStream.Read(byteArray, 0, byteArray.Length);
			// 取得したデータの復号
			using (var decryptor = aes.CreateDecryptor())
			using (var decryptedStream = new MemoryStream())
			using (var cryptoStream = new CryptoStream(decryptedStream, decryptor, CryptoStreamMode.Write)) {
				cryptoStream.Write(byteArray, 0, byteArray.Length);
				cryptoStream.FlushFinalBlock();
				return decryptedStream.ToArray();
			}
		}
	}
}
