/*
 * Computes HMAC-SHA1 digests keyed with the UTF-8 bytes of Crypto.constIV and returns them as 40
 * lowercase hex characters, once through the .NET class and once through BouncyCastle. Both follow
 * the same standard, so they give the same text for the same input. RandomHash feeds a random
 * 16-character string into createCode.
 */
using System;
using System.Security;
using System.Text;
using System.Security.Cryptography;

using Org.BouncyCastle.Asn1;
using System.IO.Compression;
using Org.BouncyCastle.Asn1.Nist;

using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto;

public class HMACSHA1 {
	public static string createCodeAlternative(string baseStr)
	{
		byte[] baseStrByte = System.Text.Encoding.UTF8.GetBytes(Crypto.constIV);
		// Fully qualified because this class's own name would otherwise hide the .NET type.
		System.Security.Cryptography.HMACSHA1 HMAC_sha1 = new System.Security.Cryptography.HMACSHA1(baseStrByte);
		byte[] byteArr = System.Text.Encoding.UTF8.GetBytes(baseStr);
		byte[] byteResult = HMAC_sha1.ComputeHash(byteArr);

		// BitConverter.ToString gives uppercase pairs joined by hyphens, such as "AB-0C", which
		// become "ab0c".
		return BitConverter.ToString(byteResult).ToLower().Replace("-", String.Empty);
	}

	public static string createCode(string baseStr)
	{
		byte[] keyByte = System.Text.Encoding.UTF8.GetBytes (Crypto.constIV);
		byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes (baseStr);
		byte[] hashmessage;

		KeyParameter keyParameter = new KeyParameter (keyByte);
		IMac mac = MacUtilities.GetMac ("HMac-SHA1");
		mac.Init (keyParameter);
		mac.Reset ();
		mac.BlockUpdate (messageBytes, 0, messageBytes.Length);
		// GetMacSize is 20 for SHA-1, so the digest fills 20 bytes.
		hashmessage = new byte[mac.GetMacSize ()];
		mac.DoFinal (hashmessage, 0);
		return BitConverter.ToString(hashmessage).ToLower().Replace("-", String.Empty);
	}

	/// <summary>
	/// Uses the same rejection sampling as Crypto.RandomIV; the random string is only input to
	/// createCode.
	/// </summary>
	public static string RandomHash()
	{
		string allChar = "0123456789abcdefghijklmnopqrstuvwxyz";
		int string_len = 16;
		var reVal = new StringBuilder(string_len);
		using (var rnd = System.Security.Cryptography.RandomNumberGenerator.Create())
		{
			byte[] randomByte = new byte[1];
			for (int i = 0; i < string_len; i++)
			{
				do
				{
					rnd.GetBytes(randomByte);
				} while (randomByte[0] >= 252);
				int pos = randomByte[0] % allChar.Length;
				char singleChar = allChar[pos];
				reVal.Append(singleChar);
			}
		}

		return createCode (reVal.ToString());
	}
}
