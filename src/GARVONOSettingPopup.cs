/*
 * Settings popup whose clear-cache button closes the popup and then runs the cache-clear button's
 * handler; the Android back button only closes it.
 */
using UnityEngine;
using GARVONO;

public class GARVONOSettingPopup : DRPopUpWindowBase {

	public bool IsDataSend { get; protected set; }
	public bool IsSupportOpen { get; protected set; }
	public DRBootTitleCacheClearButton cacheButton;

	void Update () {
		if(IsPushingAndroidBackButton()) {
			this.OnCloseButtonClick();
		}
	}

	void OnCloseButtonClick() {
		ClosePopUpWindow ();
	}

	public void OnClearCachButtonClick() {
		ClosePopUpWindow ();
		cacheButton.OnClickCacheClearButton();
	}

}
