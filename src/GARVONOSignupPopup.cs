/*
 * Signup popup holding user name, password, email and the two confirmation fields. The signup
 * button passes the popup to the view controller, which reads all five values through the getters;
 * close and the Android back button dismiss it.
 */
using UnityEngine;

public class GARVONOSignupPopup : DRPopUpWindowBase {
	public bool IsDataSend { get; protected set; }
	public bool IsSupportOpen { get; protected set; }
	public UIInput userNameInput;
	public UIInput passwordInput;
	public UIInput confirmPasswordInput;
	public UIInput emailInput;
	public UIInput confirmEmailInput;
	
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

	/// <summary>
	/// Returns the user name field's text, which the controller passes as the first Signup
	/// argument.
	/// </summary>
	public string GetUserMailAddress() {
		return userNameInput.value;
	}
	
	public string GetPassword() {
		return passwordInput.value;
	}

	public string GetConfirmPassword() {
		return confirmPasswordInput.value;
	}

	public string GetEmail() {
		return emailInput.value;
	}

	public string GetConfirmEmail() {
		return confirmEmailInput.value;
	}

	public void OnSignupButtonClick() {
		// The controller is reached through the login button object, or the tap collision object
		// when that button is absent.
		GameObject SDKInstance = GameObject.Find ("JALMEVIOLoginButton");
		if (SDKInstance == null) {
			SDKInstance = GameObject.Find ("TapCollision");
		}
		SDKInstance.GetComponent<GARVONOViewController> ().OnPressSignupCallback (this.GetComponent<GARVONOSignupPopup> ());
	}
	
	public void OnCloseButtonClick() {
		IsDataSend = false;
		ClosePopUpWindow ();
	}
}
