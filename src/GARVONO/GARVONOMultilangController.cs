/*
 * Fills the shared text table from a '$'-separated resource, taking one column per row according
 * to SDKLang. Rows are appended in file order, so a row's line number becomes its 1-based id in
 * GARVONOMultilangObject.GetText.
 */
using UnityEngine;

namespace GARVONO
{
	public class GARVONOMultilangController : MonoBehaviour
	{
		private const string th = "th";
		private const string en = "en";
		private const int ENG = 1;
		private const int THAI = 2;
		public static string SDKLang;
		
		public static void ReloadResource ()
		{
			
		}
		
		public static void ResetValue ()
		{
			GARVONOMultilangObject.ResetDB ();
		}
		
		public static void LoadResource ()
		{
			TextAsset result = Resources.Load ("GarvoNoDB") as TextAsset;
			InitializeDB (result.text);
		}
		
		public static void InitializeDB (string text)
		{
			string[] tableData = text.Split ('\n');

			for (int i = 1; i < tableData.Length; i ++) {
				string[] columns = tableData[i].Split ('$');
				string value = string.Empty;
				switch (SDKLang.ToLower ()) {
				case GARVONOMultilangController.en:
					try {
						value = columns [1];
					} catch (System.Exception e) {
						value = "Multilang unkown index : " + i;
					}
					break;
				case GARVONOMultilangController.th:
					try {
						value = columns [2];
					} catch (System.Exception e) {
						value = "Multilang unkown index : " + i;
					}
					break;
				}
				// Entries are appended to any existing table, so ResetValue is needed before
				// reloading to avoid duplicates.
				GARVONOMultilangObject.Add (value);
			}
		}
		
	}
	
}
