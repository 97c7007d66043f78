/*
 * Popup holding the login user name and password fields. Its buttons reach a view controller found
 * by object name, either to submit the credentials or to switch to signup, and another button
 * opens a password-reset page. Close and the Android back button dismiss it.
 */
using UnityEngine;

public class GARVONOLoginPopup : DRPopUpWindowBase {
	public bool IsDataSend { get; protected set; }
	public bool IsSupportOpen { get; protected set; }
	public UIInput userNameInput;
	public UIInput passwordInput;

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

	public string GetUserMailAddress() {
		return userNameInput.value;
	}

	public string GetPassword() {
		return passwordInput.value;
	}
	
	/// <summary>
	/// The controller is looked up on the login button object first, and on the tap collision
	/// object when the login button is not in the scene.
	/// </summary>
	public void OnLoginButtonClick() {
		GameObject SDKInstance = GameObject.Find ("JALMEVIOLoginButton");
		if (SDKInstance != null) {
			SDKInstance.GetComponent<GARVONOViewController> ().OnPressLoginCallback (this.GetComponent<GARVONOLoginPopup> ());
		} else {
			SDKInstance = GameObject.Find ("TapCollision");
			SDKInstance.GetComponent<GARVONOViewController> ().OnPressLoginCallback (this.GetComponent<GARVONOLoginPopup> ());
		}
	}

	public void OnCloseButtonClick() {
		IsDataSend = false;
		ClosePopUpWindow ();
	}

	/// <summary>
	/// Closes this popup first, then asks the controller, found the same way as for login, to open
	/// the signup popup.
	/// </summary>
	public void OnSignupButtonClick() {
		IsDataSend = false;
		ClosePopUpWindow ();
		GameObject SDKInstance = GameObject.Find ("JALMEVIOLoginButton");
		if (SDKInstance == null) {
			SDKInstance = GameObject.Find ("TapCollision");
		}
		SDKInstance.GetComponent<GARVONOViewController> ().OnSignupButtonClick ();
	}

	/// <summary>
	/// Uses the Thai reset page when the current language is "th" and the English page for every
	/// other language, then opens it with Application.OpenURL.
	/// </summary>
	public void OnForgotPassword () {
		string URL = string.Empty;
		if (GARVONO.JALMEVIODataObject.CurrentLang == "th") {
			URL = "https://www.gameportal.example/th/forget";
		} else {
			URL = "https://www.gameportal.example/en/forget";
		}
		Application.OpenURL (URL);
	}
}
