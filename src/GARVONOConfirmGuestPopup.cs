/*
 * Popup asking the player to confirm guest play: confirming goes straight to the view controller's
 * guest login, while close or the Android back button only dismisses it.
 */
using UnityEngine;

public class GARVONOConfirmGuestPopup : DRPopUpWindowBase {

	public bool IsDataSend { get; protected set; }
	public bool IsSupportOpen { get; protected set; }

	void Start () {
		IsDataSend = false;
		IsSupportOpen = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(IsPushingAndroidBackButton()) {
			this.OnCloseButtonClick();
		}
	}

	public void OnConfirmGuestClick() {
		GameObject SDKInstance = GameObject.Find ("JALMEVIOGuestButton");
		SDKInstance.GetComponent<GARVONOViewController> ().OnConfirmPlayAsGuestClick ();
	}
	
	public void OnCloseButtonClick() {
		IsDataSend = false;
		ClosePopUpWindow ();
	}
}
