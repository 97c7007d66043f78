/*
 * Downloads a localization CSV, saves it under the persistent data path, and quits the app once it
 * is saved. It also reads that file back, cycles the language, and shows the current language on a
 * UILabel on the same object. Start sets the static path, so LoadLocalizeAsset and download rely
 * on Start having run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class JALMEVIODownloadLocalizeAsset : MonoBehaviour {
	public static string path = string.Empty;
	
	// Use this for initialization
	private UILabel label;
	void Start () {
		path = Application.persistentDataPath + "/Localization.csv";
		Debug.Log(path);
		
		label= this.gameObject.GetComponent<UILabel>();
	}
	
	public string LoadLocalizeAsset()
	{
		Debug.Log("Load localtext");
		// Returns an empty string when no downloaded file exists, so a caller cannot tell a
		// missing file from an empty one.
		if(File.Exists(path))
		{
			Debug.Log("Found text");
			return File.ReadAllText(path);
		}
		Debug.Log("Not found text");
		return string.Empty;
	}
	
	public void UpdateTextAsset () {
		Debug.Log("Try to download asset bundle");
		string url = "https://localization.example/Localization.csv";
		DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp("Waiting for download \nLocalized Asset Data");
		StartCoroutine(download(url));
	}
	
	IEnumerator download(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		
		// The file is written only when the request had no error. StreamWriter replaces any
		// earlier file, and WriteLine adds a trailing newline to the text.
		if(www.error == null )
		{
			Debug.Log("Show write path : " + path);
			using (StreamWriter writer = new StreamWriter(path))
            {
                writer.WriteLine(www.text);
				// After saving, this closes the wait popup and quits the app half a second later.
				// A failed download leaves the app running and shows an error popup instead.
				DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
				Debug.Log("Save file successed");
				yield return new WaitForSeconds(0.5f);

				Application.Quit();
            }
		}
		else
		{
			Debug.LogError("Find not found");
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Failed to update localized Data");
		}
		
	}
	
	public void SwitchLanguage()
	{
		// Cycles en, th, jp; any other language is left unchanged. The language set is also saved
		// as the preference.
		switch(Localization.language)
		{
			case "en" :
				Localization.language = "th";
				PlayerPrefs.SetString("lang", "th");
			break;
			
			case "th" :
				Localization.language = "jp";
				PlayerPrefs.SetString("lang", "jp");
			break;
			
			case "jp":
				Localization.language = "en";
				PlayerPrefs.SetString("lang", "en");
				break;
		}
		PlayerPrefs.Save();
	}
	
	// Update is called once per frame
	void Update () {
		// Refreshes the label every frame, so it follows language changes made by SwitchLanguage
		// or anywhere else.
		if(label != null)
		{
			label.text = "Lang : " + Localization.language;
		}
	}
}
