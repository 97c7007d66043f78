/*
 * Debug menu actions that write settings to PlayerPrefs and then quit the app, so the settings
 * take effect on the next launch. They cover toggling the language after repeated calls, deleting
 * stored account keys, and picking a server by storing "1", "2" or "3" under "server". Start saves
 * the device locale under "lang".
 */
using UnityEngine;
using System.Collections;
using GARVONO;

namespace GARVONO
{
	public class JALMEVIODebugObject : MonoBehaviour
	{
		private string currentLang = string.Empty;
        private GUIStyle style;
        private string skipTutorial = "Skip Tutorial";
		private int counter;
		private JALMEVIODataObject jalmevioDataObj;
				
		void Start()
		{
			string lang = JALMEVIOUtilities.GetLocaleLanguages();
			PlayerPrefs.SetString("lang",lang);
			PlayerPrefs.Save();
		}

		public void ChangeLang()
		{
			// The first 20 calls only increment; the 21st toggles and resets the counter.
			// currentLang starts empty, which is not "en", so the first toggle stores "en".
			if(counter < 20)
			{
				counter++;
			}
			else
			{
				counter = 0;
				if(currentLang == "en"){
					currentLang = "th";
				}else{
					currentLang = "en";
				}
				PlayerPrefs.SetString("lang",currentLang);
				PlayerPrefs.Save();
				StartCoroutine(WaitForCloseApp());
			}
		}
		
		IEnumerator WaitForCloseApp()
		{
			yield return new WaitForSeconds(.5f);
			Application.Quit();
		}
		
		private void DestroyOtherObject()
		{
			GameObject obj = GameObject.Find("__BgmObject");
			if(obj!=null)
			{
				Destroy(obj);
			}

			obj = GameObject.Find("__SeObject");
			if(obj!=null)
			{
				Destroy(obj);
			}

			obj = GameObject.Find("AppDriverObject");
			if(obj!=null)
			{
				Destroy(obj);
			}

			obj = GameObject.Find("ButtonManager");
			if(obj!=null)
			{
				Destroy(obj);
			}

			obj = GameObject.Find("PaymentObject");
			if(obj!=null)
			{
				Destroy(obj);
			}

			obj = GameObject.Find("SystemLog");
			if(obj != null)
			{
				Destroy(obj);
			}

			obj = GameObject.Find("GAv4");
			if(obj != null)
			{
				Destroy(obj);
			}
		}

		public void DeleteJALMEVIOAccount()
		{
			// Deleting "lang" makes the next Start write it again from the device locale.
			PlayerPrefs.DeleteKey("crv");
			PlayerPrefs.DeleteKey("avo");
			PlayerPrefs.DeleteKey("lang");
			PlayerPrefs.DeleteKey("mbxfb");
			PlayerPrefs.DeleteKey("playNow");
			Application.Quit();
		}

        public void ChangeProductionServer()
        {
            PlayerPrefs.SetString("server", "1");
            PlayerPrefs.Save();
            Application.Quit();
        }

        public void ChangeDevServer()
        {
			PlayerPrefs.SetString("server","2");
            PlayerPrefs.Save();
			Application.Quit();
        }

        public void ChagneTestServer()
        {
            PlayerPrefs.SetString("server", "3");
            PlayerPrefs.Save();
            Application.Quit();
        }
	}
}
