/*
 * Builds a request form that carries a random-string challenge. Two random strings of 15 to 20
 * characters are combined, one rotated and the other mirrored, then hashed with SHA-256 and that
 * hex result with MD5. The hash is sent as s2, next to both strings and the language, country and
 * game id, so the receiver can compute s2 again. Also provides hex hashing helpers and a DES-ECB
 * encrypt/decrypt pair that share one fixed key.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Linq;

namespace GARVONO
{
	// For Use by user
    public class JALMEVIOCryptoEncoder
    {

        // Base for create random string.
        private string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghigklmnopqrstuvwxyz0123456789";

		/// <summary>
		/// Both overloads repeat the same steps and differ only in where game_id comes from, so a
		/// change to the token must be made in both.
		/// </summary>
		public WWWForm GetJALMEVIOToken(string lang, string countryId, JALMEVIODataObject UserData)
		{
			string s1,s2,s3;
			string ranStr1 = KeyGenerator(15,21);
			string ranStr2 = KeyGenerator(15,21);
			
			// Rotates ranStr1 around a point near its middle. For length 16 the half is 8 (even),
			// giving characters 8..15 followed by 0..7. For length 19 the half is 9 (odd), so the
			// split moves to 10, giving 10..18 followed by 0..9.
			int ranStr1Length = ranStr1.Length / 2;
			string ranStr1Left = string.Empty;
			if(ranStr1Length % 2 == 0)
			{
				ranStr1Left = ranStr1.Substring(ranStr1Length) + ranStr1.Substring(0,ranStr1Length);
			}
			else
			{
				ranStr1Left = ranStr1.Substring(ranStr1Length+1) + ranStr1.Substring(0,ranStr1Length+1);
			}
			
			string ranStr2Reverse = ReverseString(ranStr2);
			
			// The receiver can only rebuild this from s1 and s3 if the order stays exactly
			// ranStr2, the rotated ranStr1, then ranStr2 reversed.
			string s2Origin = ranStr2 + ranStr1Left + ranStr2Reverse;
			string toSHA256 = SHA256Encode(s2Origin);
			// MD5 runs over the 64-character lowercase hex text of the SHA-256 digest, not over
			// its raw bytes, which gives 32 hex characters.
			string s2toMD5 = MD5Encode(toSHA256);
			
			// The field names cross over: s1 carries ranStr2 and s3 carries ranStr1.
			s1 = ranStr2;
			s2 = s2toMD5;
			s3 = ranStr1;
			
			WWWForm _wwwForm = new WWWForm();
			_wwwForm.AddField("s1", s1);
			_wwwForm.AddField("s2", s2);
			_wwwForm.AddField("s3", s3);
			_wwwForm.AddField("lang", lang);
			_wwwForm.AddField("country_id", countryId);
			_wwwForm.AddField("game_id", UserData.JALMEVIOGameID);
			return _wwwForm;
		}	

		public WWWForm GetJALMEVIOToken(string lang, string countryId, string gameID)
		{
			string s1, s2, s3;
			string ranStr1 = KeyGenerator(15, 21);
			string ranStr2 = KeyGenerator(15, 21);

			int ranStr1Length = ranStr1.Length / 2;
			string ranStr1Left = string.Empty;
			if (ranStr1Length % 2 == 0)
			{
				ranStr1Left = ranStr1.Substring(ranStr1Length) + ranStr1.Substring(0, ranStr1Length);
			}
			else
			{
				ranStr1Left = ranStr1.Substring(ranStr1Length + 1) + ranStr1.Substring(0, ranStr1Length + 1);
			}

			string ranStr2Reverse = ReverseString(ranStr2);

			string s2Origin = ranStr2 + ranStr1Left + ranStr2Reverse;
			string toSHA256 = SHA256Encode(s2Origin);
			string s2toMD5 = MD5Encode(toSHA256);

			s1 = ranStr2;
			s2 = s2toMD5;
			s3 = ranStr1;

			WWWForm _wwwForm = new WWWForm();
			_wwwForm.AddField("s1", s1);
			_wwwForm.AddField("s2", s2);
			_wwwForm.AddField("s3", s3);
			_wwwForm.AddField("lang", lang);
			_wwwForm.AddField("country_id", countryId);
			_wwwForm.AddField("game_id", gameID);
			return _wwwForm;
		}
        
        #region SHA256
        public string SHA256Encode(string plainStr)
        {
            string ret = string.Empty;
            UTF8Encoding encoding = new UTF8Encoding();

            byte[] buffer = encoding.GetBytes(plainStr);
            SHA256 sha256 = new SHA256Managed();
            byte[] hashBytes = sha256.ComputeHash(buffer);
            
            foreach (byte b in hashBytes)
                ret += string.Format("{0,0:x2}", b);

            return ret;
        }
        #endregion

        #region md5 encode
        public string MD5Encode(string plainStr)
        {
            string ret = string.Empty;
            UTF8Encoding encoding = new UTF8Encoding();

            byte[] buffer = encoding.GetBytes(plainStr);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hashBytes = md5.ComputeHash(buffer);
            
            foreach (byte b in hashBytes)
                ret += string.Format("{0,0:x2}", b);

            return ret;
        }
        #endregion
        
        // private method for creating random string.
        private string KeyGenerator(int minLength, int maxLength)
        {
            // One generator serves both the length draw and every character draw. NextRandom(15,
            // 21) returns a value from 15 to 20.
            RandomNumberGenerator ran = new RNGCryptoServiceProvider();
            int ranNum = NextRandom(ran, minLength, maxLength);
            int end = Mathf.FloorToInt(ranNum);

            if(end > 20)
                end = 20;
            // Repeat yields the alphabet end times, and one random character is taken from each
            // copy, so the result has exactly end characters.
            return new string(Enumerable.Repeat(chars, end).Select(
                s1 => s1[NextRandom(ran, 0, s1.Length)]).ToArray());
        }

        // Random number in [minValue, maxValue).
        private static int NextRandom(RandomNumberGenerator rng, int minValue, int maxValue)
        {
            // An empty or inverted range returns minValue without drawing any bytes.
            if (maxValue <= minValue)
                return minValue;
            byte[] bytes = new byte[4];
            rng.GetBytes(bytes);
            uint value = BitConverter.ToUInt32(bytes, 0);
            return minValue + (int)(value % (uint)(maxValue - minValue));
        }
        
        // For create s2 in token.
        private string ReverseString(string str)
        {
            char[] charArray = str.ToCharArray();
            System.Array.Reverse(charArray);
            return new string(charArray);
        }
        
        #region Old Encrypt
        public string OldEncrypt(string decryptedString)
        {

            // DES in ECB mode with PKCS7 padding and a fixed ASCII key; the result is Base64. The
            // plaintext uses Encoding.Default, so Decrypt has to use the same encoding on the same
            // platform to get it back.
            var sa = new DESCryptoServiceProvider();
            sa.Mode = CipherMode.ECB;
            sa.Padding = PaddingMode.PKCS7;
            sa.Key = Encoding.ASCII.GetBytes("CHANGEME");
            using (var ms = new MemoryStream())
            using (var cs = new CryptoStream(ms, sa.CreateEncryptor(), CryptoStreamMode.Write))
            {
                var toEncrypt = Encoding.Default.GetBytes(decryptedString);
                cs.Write(toEncrypt, 0, toEncrypt.Length);
                // FlushFinalBlock writes the padded last block into ms before ToArray reads it;
                // without it, the output would be missing that block.
                cs.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Reverses OldEncrypt and so needs the same key, mode and padding.
        /// Convert.FromBase64String throws FormatException when the input is not valid Base64.
        /// </summary>
        public string Decrypt(string encryptedString)
        {
            var sa = new DESCryptoServiceProvider();
            sa.Mode = CipherMode.ECB;
            sa.Padding = PaddingMode.PKCS7;
            sa.Key = Encoding.ASCII.GetBytes("CHANGEME");
            using (var ms = new MemoryStream(Convert.FromBase64String(encryptedString)))
            using (var cs = new CryptoStream(ms, sa.CreateDecryptor(), CryptoStreamMode.Read))
            using (var sr = new StreamReader(cs, Encoding.Default))
            {
                return sr.ReadToEnd();
            }
        }
        #endregion
    }
}
