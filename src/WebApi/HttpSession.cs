/*
 * Stores the session ID in player preferences in encrypted form and reads it back, using Crypto
 * with a fixed key.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using WebApi;
using MiniJSON;

namespace WebApi
{
	public abstract class HttpSession
	{
		protected HttpSession() {}
		
		private static readonly string SAVE_SSID_KEY = "ssid";
		
		public static void SaveSessionID(string ssid)
		{
			DRPlayerPrefs.SetString(SAVE_SSID_KEY, Crypto.Encryptor(ssid, "<ENCRYPTION_KEY>", Crypto.constIV));
			DRPlayerPrefs.Save();
		}
		
		/// <summary>
		/// When no ID has been saved this returns an empty string, so an absent session and a
		/// stored empty value look alike.
		/// </summary>
		public static string GetSessionID()
		{
			string result = string.Empty;
			
			if(DRPlayerPrefs.HasKey(SAVE_SSID_KEY))
			{
				var encryptedSessionID = DRPlayerPrefs.GetString(SAVE_SSID_KEY);
				result = Crypto.Decryptor(encryptedSessionID, "<ENCRYPTION_KEY>", Crypto.GetBase64(Crypto.constIV));
			}
			return result;
		}
	}
}
