/*
 * Popup for picking the display language. English and Thai clicks only record the choice and swap
 * the highlight sprites; the change is applied on close by handing the selected language to the
 * cache-clear button. Japanese is applied and saved to PlayerPrefs at once.
 */
using UnityEngine;

public class GARVONOSelectLanguagesPopup : DRPopUpWindowBase {

	public bool IsDataSend { get; protected set; }
	public bool IsSupportOpen { get; protected set; }
	/// <summary>
	/// Static, so it keeps its value after the popup is gone; set only when a close actually
	/// switched the language.
	/// </summary>
	public static bool IsClickClosedButton = false;

	public UISprite EngBG;
	public UISprite ThaiBG;
	public DRBootTitleCacheClearButton cacheButton;

	private string previousLang = string.Empty;
	private string selectedLang = string.Empty;

	void Start () {
		IsDataSend = false;
		IsSupportOpen = false;
		// For "jp" neither option is highlighted, for "en" English is, and any other language
		// highlights Thai.
		if (Localization.language == "jp") {
			EngBG.spriteName = "eng-normal";
			ThaiBG.spriteName = "th-normal";
		} else if (Localization.language == "en") {
			EngBG.spriteName = "eng-hover";
		} else {
			ThaiBG.spriteName = "th-hover";
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(IsPushingAndroidBackButton()) {
			this.OnCloseButtonClick();
		}
	}
	
	public void OnSelctEnglishClick() {
		previousLang = Localization.language;
		selectedLang = "en";
		if (EngBG.spriteName == "eng-normal") {
			EngBG.spriteName = "eng-hover";
			ThaiBG.spriteName = "th-normal";
		}
	}
	
	public void OnSelectThaiClick() {
		previousLang = Localization.language;
		selectedLang = "th";
		if (ThaiBG.spriteName == "th-normal") {
			EngBG.spriteName = "eng-normal";
			ThaiBG.spriteName = "th-hover";
		}
	}

	public void OnSelectJapaneseClick() {
		Localization.language = "jp";
		PlayerPrefs.SetString("lang", "jp");
		PlayerPrefs.Save();
		ClosePopUpWindow ();
	}
	
	/// <summary>
	/// Example: with the language at "en", clicking Thai sets previousLang "en" and selectedLang
	/// "th", so closing hands "th" to the cache button. Closing without a click compares two empty
	/// strings and only closes.
	/// </summary>
	public void OnCloseButtonClick() {
		if (previousLang != selectedLang) {
			cacheButton.isSwitchLanguage = true;
			cacheButton.selectedLang = selectedLang;
			cacheButton.OnClickCacheClearButton();
			IsClickClosedButton = true;
		}
		ClosePopUpWindow ();
	}
}
