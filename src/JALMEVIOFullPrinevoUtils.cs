/*
 * Normalizes the language code from GetLocaleLanguages to either "th" or "en".
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GARVONO;

public class JALMEVIOFullPrinevoUtils
{
	#region Utilities
	public static string GetLang ()
	{

		string sysLang = GARVONO.JALMEVIOUtilities.GetLocaleLanguages ();
		
		switch (sysLang.ToLower ()) {
		case "th":
			return "th";
		case "jp":
		case "en":
			return "en";
		default:
			// Any other stored code, such as "fr", is replaced in PlayerPrefs, so later lookups
			// also return "en".
			PlayerPrefs.SetString ("lang", "en");
			PlayerPrefs.Save ();
			return "en";
		}
	}
	#endregion
}
