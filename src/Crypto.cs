/*
 * Encrypts and decrypts with AES-256 in CBC mode with PKCS7 padding, either as UTF-8 text with
 * Base64 ciphertext and a caller-supplied IV, or as raw bytes with the shared constIV. It also
 * makes random 16-character IV strings, transaction IDs and Base64 text. Keys are converted with
 * ASCII encoding, one byte per character, so a key must be 32 characters to fill the 256-bit key
 * and an IV 16 characters for the 128-bit block.
 */
using UnityEngine;
using System.IO;
using System.IO.Compression;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Linq;


public class Crypto : MonoBehaviour {
	/// <summary>
	/// Serves as the IV for the byte-array overloads and, in HMACSHA1, as the HMAC key.
	/// </summary>
	public static readonly string constIV = "IV_PLACEHOLDER__";
	#region "Shared Method"

	/// <summary>
	/// The IV here is plain ASCII text, but Decryptor(string, ...) expects its IV Base64-encoded,
	/// so pass GetBase64(IV) there to reverse this call.
	/// </summary>
	public static string Encryptor(string TextToEncrypt,string strKey,string IV)
	{
		byte[] InputByteArray = System.Text.Encoding.UTF8.GetBytes(TextToEncrypt);


		byte[] result;
		using (var cryptoService = new AesCryptoServiceProvider())
		{
			cryptoService.BlockSize = 128;
			cryptoService.KeySize = 256;
			cryptoService.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(strKey);
			cryptoService.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(IV);
			cryptoService.Padding = PaddingMode.PKCS7;
			cryptoService.Mode = CipherMode.CBC;

			using (ICryptoTransform cryptoTransform = cryptoService.CreateEncryptor(cryptoService.Key, cryptoService.IV))  //其他加密方法就改為呼叫Interface ICryptoTransform不同字尾的加密方法
			{
				result = cryptoTransform.TransformFinalBlock(InputByteArray, 0, InputByteArray.Length);
			}
		}
		return Convert.ToBase64String(result);
	}



	/// <summary>
	/// Uses constIV as the IV; Decryptor(byte[], string) with the same key reverses it.
	/// </summary>
	public static byte[] Encryptor(byte[] data,string strKey)
	{


		byte[] result;
		using (var cryptoService = new AesCryptoServiceProvider())
		{
			cryptoService.BlockSize = 128;
			cryptoService.KeySize = 256;
			cryptoService.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(strKey);
			cryptoService.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(constIV);
			cryptoService.Padding = PaddingMode.PKCS7;
			cryptoService.Mode = CipherMode.CBC;

			using (ICryptoTransform cryptoTransform = cryptoService.CreateEncryptor(cryptoService.Key,cryptoService.IV))  //其他加密方法就改為呼叫Interface ICryptoTransform不同字尾的加密方法
			{
				result = cryptoTransform.TransformFinalBlock(data, 0, data.Length);
			}
		}
		return result;
	}
	public static string Decryptor(string TextToDecrypt,string strKey,string IV)
	{
		// Both ciphertext and IV arrive Base64-encoded; the decrypted bytes are read back as
		// UTF-8.
		byte[] InputByteArray = Convert.FromBase64String(TextToDecrypt);
		byte[] iv = Convert.FromBase64String(IV);


		byte[] result;
		using (var cryptoService = new AesCryptoServiceProvider())
		{
			cryptoService.BlockSize = 128;
			cryptoService.KeySize = 256;
			cryptoService.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(strKey);
			cryptoService.IV = iv;
			cryptoService.Padding = PaddingMode.PKCS7;
			cryptoService.Mode = CipherMode.CBC;

			using (ICryptoTransform cryptoTransform = cryptoService.CreateDecryptor(cryptoService.Key,cryptoService.IV))  //其他加密方法就改為呼叫Interface ICryptoTransform不同字尾的加密方法
			{
				result = cryptoTransform.TransformFinalBlock(InputByteArray, 0, InputByteArray.Length);
			}
		}
		return Encoding.UTF8.GetString(result);
	}


	public static byte[] Decryptor(byte[] data,string strKey)
	{


		byte[] result;
		using (var cryptoService = new AesCryptoServiceProvider())
		{
			cryptoService.BlockSize = 128;
			cryptoService.KeySize = 256;
			cryptoService.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(strKey);
			cryptoService.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(constIV);
			cryptoService.Padding = PaddingMode.PKCS7;
			cryptoService.Mode = CipherMode.CBC;

			using (ICryptoTransform cryptoTransform = cryptoService.CreateDecryptor(cryptoService.Key, cryptoService.IV))  //其他加密方法就改為呼叫Interface ICryptoTransform不同字尾的加密方法
			{
				result = cryptoTransform.TransformFinalBlock(data, 0, data.Length);
			}
		}
		return result;
	}

	/// <summary>   
	/// 產生初始化向量IV
	/// </summary>   
	public static string RandomIV()
	{
		string allChar = "0123456789abcdefghijklmnopqrstuvwxyz";
		int string_len = 16;
		var reVal = new StringBuilder(string_len);
		using (var rnd = RandomNumberGenerator.Create())
		{
			byte[] randomByte = new byte[1];
			for (int i = 0; i < string_len; i++)
			{
				// Bytes 252 to 255 are redrawn because 252 is 7 × 36, so each of the 36 characters
				// gets exactly seven byte values; for example 40 % 36 = 4 gives '4' and 251 % 36 =
				// 35 gives 'z'.
				do
				{
					rnd.GetBytes(randomByte);
				} while (randomByte[0] >= 252);
				int pos = randomByte[0] % allChar.Length;
				char singleChar = allChar[pos];
				reVal.Append(singleChar);
			}
		}

		return reVal.ToString();
	}

	/// <summary>
	/// Format "N" writes the GUID as 32 hex digits without hyphens, so the Substring keeps the
	/// whole string.
	/// </summary>
	public static string CreateTransactionID()
	{
		//Guid.NewGuid()->取得唯一號碼
		Guid transactionID = Guid.NewGuid();

		// 32 長度
		return transactionID.ToString("N").Substring(0,32);
	}

	/// <summary>
	/// Encodes as UTF-8 then Base64, e.g. "abc" becomes "YWJj"; for an ASCII IV this gives the form
	/// Decryptor(string, ...) needs.
	/// </summary>
	public static string GetBase64(string str){
		byte[] data = System.Text.Encoding.UTF8.GetBytes(str);
		return System.Convert.ToBase64String(data);
	}

	#endregion
}
