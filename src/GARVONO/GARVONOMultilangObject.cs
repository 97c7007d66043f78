/*
 * Holds the loaded texts in a static list that is created on first Add and dropped by ResetDB.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GARVONO
{
	public class GARVONOMultilangObject : MonoBehaviour
	{
		public static List<string> LangDB;
		
		public static void Add (string value)
		{
			if (LangDB == null)
				LangDB = new List<string> ();
			LangDB.Add (value);
		}
		
		public static string GetText (int id)
		{
			// Ids are 1-based; an id out of range, or no table loaded, yields an empty string.
			id--;
			try {
				return LangDB [id];
			} catch (System.Exception e) {
			}
			return string.Empty;
		}
		
		public static void ResetDB ()
		{
			LangDB = null;
		}
		
	}
	
}
