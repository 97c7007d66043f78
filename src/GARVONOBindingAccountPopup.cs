/*
 * Popup that collects a user name, an email and its confirmation for binding an account, then
 * hands itself to the view controller, which submits the values. The close button and the Android
 * back button both dismiss it.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class GARVONOBindingAccountPopup : DRPopUpWindowBase {
	public bool IsDataSend { get; protected set; }
	public bool IsSupportOpen { get; protected set; }
	public UIInput userNameInput;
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

	public string GetUserName() {
		return userNameInput.value;
	}

	public string GetEmail() {
		return emailInput.value;
	}
	
	public string GetConfirmEmail() {
		return confirmEmailInput.value;
	}
	
	/// <summary>
	/// Looks up the controller on the JALMEVIOBindingAccButton object and passes this popup, from
	/// which the controller reads the three input values.
	/// </summary>
	public void OnBindingAccountButtonClick() {
		GameObject SDKInstance = GameObject.Find ("JALMEVIOBindingAccButton");
		SDKInstance.GetComponent<GARVONOViewController> ().OnPressBindingAccountCallback (this.GetComponent<GARVONOBindingAccountPopup> ());
	}

	public void OnCloseButtonClick() {
		IsDataSend = false;
		ClosePopUpWindow ();
	}
}
