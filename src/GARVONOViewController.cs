/*
 * Title-screen controller that opens the login, signup, guest, language, settings and binding
 * popups and drives the core SDK's login flows. Awake connects to the SDK on the GARVONO object
 * and registers this object as its delegate, so results come back through the callback methods.
 * Each request shows a wait popup. Error branches close that wait popup and show the message,
 * while success moves on from the title. Guest and binding results chain into a second login using
 * credentials the SDK returned. The shared popup settings field is replaced each time a popup
 * opens.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;
using GARVONO;

public class GARVONOViewController : MonoBehaviour, GARVONOInterface, JALMEVIOCoreSDKInterface {
	/// <summary>
	/// Popup prefabs set in the inspector; each one is instantiated under this object when its
	/// popup opens.
	/// </summary>
	public GameObject LoginPopupObj;
	public GameObject SignupPopupObj;
	public GameObject ConfirmGuestPopupObj;
	public GameObject ChooseLanguagesPopupObj;
	public GameObject BindingAccountPopupObj;
	public GameObject JALMEVIOSetting;
	
	/// <summary>
	/// Holds the settings of whichever popup was opened last; every open replaces it with fresh
	/// defaults.
	/// </summary>
	private DRPopUpOriginalBox.Settings JALMEVIOLoginPopupSettings;
	/// <summary>
	/// Both this and sdkData are taken from the GARVONO object in Awake.
	/// </summary>
	private JALMEVIOCoreSDK sdk;
	private JALMEVIODataObject sdkData;

	void Awake () {
		// The SDK and its data live on the "GARVONO" object, which has to exist before this Awake
		// runs.
		sdk = GameObject.Find ("GARVONO").GetComponent<JALMEVIOCoreSDK> ();
		sdkData = GameObject.Find ("GARVONO").GetComponent<JALMEVIODataObject> ();
		// The language is stored on the data object before InitSDK so that the SDK is initialised
		// with it.
		sdkData.JALMEVIOLang = JALMEVIOFullPrinevoUtils.GetLang ();
		sdk.InitSDK (sdkData.JALMEVIOGameID, sdkData.JALMEVIOLang, sdkData.JALMEVIOCountryID, sdkData.JALMEVIOGameVersion);
		// Registering as delegate routes LoginCallback and the other result methods to this
		// object.
		sdk.CoreSDKDelegate = this;
	}

	public void OnGuestButtonClick() {
		
		// Instantiates the guest confirmation prefab under this object, places it at offset (0,5)
		// without centring, and registers its settings with the popup utility; the other open
		// methods follow the same steps.
		GameObject PopUpObj = DRUtility.Instantiate(this.ConfirmGuestPopupObj, this.gameObject.transform);
		this.JALMEVIOLoginPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings ();
		DRCommonPopUpUIBase.OnCloseDelegateType closePopUpDelegate = delegate() {
			OnConfirmPlayAsGuestClick();
		};
		
		this.JALMEVIOLoginPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		this.JALMEVIOLoginPopupSettings.CenterPanel = false;
		this.JALMEVIOLoginPopupSettings.Location = new Vector2(0,5);
		PopUpObj.GetComponent<GARVONOConfirmGuestPopup>().Settings = this.JALMEVIOLoginPopupSettings;
		DRPopUpUtility.Add(this.JALMEVIOLoginPopupSettings);
	}

	/// <summary>
	/// Shows the wait popup, which the callbacks' error branches close, then refreshes the SDK
	/// language and requests a guest account, answered in LoginAsGuestCallback.
	/// </summary>
	public void OnConfirmPlayAsGuestClick() {
		DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp ("Waiting for connecting...");
		sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang ();
		sdk.LoginAsGuest ();
	}

	public void OnChooseLanguagesClick() {
		// Same steps as the guest popup, using the language prefab.
		GameObject PopUpObj = DRUtility.Instantiate(this.ChooseLanguagesPopupObj, this.gameObject.transform);
		this.JALMEVIOLoginPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings ();
		DRCommonPopUpUIBase.OnCloseDelegateType closePopUpDelegate = delegate() {
		};
		this.JALMEVIOLoginPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		this.JALMEVIOLoginPopupSettings.CenterPanel = false;
		this.JALMEVIOLoginPopupSettings.Location = new Vector2(0,5);
		PopUpObj.GetComponent<GARVONOSelectLanguagesPopup>().Settings = this.JALMEVIOLoginPopupSettings;
		DRPopUpUtility.Add(this.JALMEVIOLoginPopupSettings);
	}

	public void OnOpenSetting() {
		// Same steps, using the settings prefab.
		GameObject PopUpObj = DRUtility.Instantiate(this.JALMEVIOSetting, this.gameObject.transform);
		this.JALMEVIOLoginPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings ();
		DRCommonPopUpUIBase.OnCloseDelegateType closePopUpDelegate = delegate() {
		};
		this.JALMEVIOLoginPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		this.JALMEVIOLoginPopupSettings.CenterPanel = false;
		this.JALMEVIOLoginPopupSettings.Location = new Vector2(0,5);
		PopUpObj.GetComponent<GARVONOSettingPopup>().Settings = this.JALMEVIOLoginPopupSettings;
		DRPopUpUtility.Add(this.JALMEVIOLoginPopupSettings);
	}

	/// <summary>
	/// Opens the login popup; its login button submits through OnPressLoginCallback.
	/// </summary>
	public void OnLoginButtonClick() {
		GameObject PopUpObj = DRUtility.Instantiate(this.LoginPopupObj, this.gameObject.transform);
		this.JALMEVIOLoginPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings ();
		DRCommonPopUpUIBase.OnCloseDelegateType closePopUpDelegate = delegate() {
			GARVONOSignupPopup signupPopup = PopUpObj.GetComponent<GARVONOSignupPopup>();
			string userMailAddress = signupPopup.GetUserMailAddress ();
			string password = signupPopup.GetPassword ();
			sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang ();
			sdk.Login(userMailAddress, password);
		};
		this.JALMEVIOLoginPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		this.JALMEVIOLoginPopupSettings.CenterPanel = false;
		this.JALMEVIOLoginPopupSettings.Location = new Vector2(0,5);
		PopUpObj.GetComponent<GARVONOLoginPopup>().Settings = this.JALMEVIOLoginPopupSettings;
		DRPopUpUtility.Add(this.JALMEVIOLoginPopupSettings);
	}

	public void OnBindingAccountClick() {
		// Same steps, using the binding prefab; its button submits through
		// OnPressBindingAccountCallback.
		GameObject PopUpObj = DRUtility.Instantiate(this.BindingAccountPopupObj, this.gameObject.transform);
		this.JALMEVIOLoginPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings ();
		DRCommonPopUpUIBase.OnCloseDelegateType closePopUpDelegate = delegate() {
		};
		this.JALMEVIOLoginPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		this.JALMEVIOLoginPopupSettings.CenterPanel = false;
		this.JALMEVIOLoginPopupSettings.Location = new Vector2(0,5);
		PopUpObj.GetComponent<GARVONOBindingAccountPopup>().Settings = this.JALMEVIOLoginPopupSettings;
		DRPopUpUtility.Add(this.JALMEVIOLoginPopupSettings);
	}

	/// <summary>
	/// With a Facebook account status the Facebook flow runs; otherwise the parameterless Login is
	/// called.
	/// </summary>
	public void OnAutoLogin() {
		DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp ("Waiting for connecting...");
		sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang ();
		if (sdk.IsFBAccountStatus) {
			OnFacebookLoginButtonClick();
		} else {
			sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang ();
			sdk.Login();
		}
	}

	/// <summary>
	/// Starts Facebook login behind a wait popup; the result arrives in FacebookLoginCallback.
	/// </summary>
	public void OnFacebookLoginButtonClick() {
		DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp ("Waiting for conecting...");
		sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang ();
		sdk.LoginWithFacebook();
	}
	
	public void OnSignupButtonClick() {
		// Same steps, using the signup prefab; its button submits through OnPressSignupCallback.
		GameObject PopUpObj = DRUtility.Instantiate(this.SignupPopupObj, this.gameObject.transform);
		this.JALMEVIOLoginPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings ();
		DRCommonPopUpUIBase.OnCloseDelegateType closePopUpDelegate = delegate() {
		};
		this.JALMEVIOLoginPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		this.JALMEVIOLoginPopupSettings.CenterPanel = false;
		this.JALMEVIOLoginPopupSettings.Location = new Vector2(0,5);
		PopUpObj.GetComponent<GARVONOSignupPopup>().Settings = this.JALMEVIOLoginPopupSettings;
		DRPopUpUtility.Add(this.JALMEVIOLoginPopupSettings);
	}
	
	/// <summary>
	/// Reads the popup's fields before showing the wait popup, then sends them to Login; the
	/// outcome arrives in LoginCallback.
	/// </summary>
	public void OnPressLoginCallback(GARVONOLoginPopup loginPopup) {
		string userMailAddress = loginPopup.GetUserMailAddress ();
		string password = loginPopup.GetPassword ();
		
		DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp ("Waiting for conecting...");
		sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang ();
		sdk.Login(userMailAddress, password);
	}
	
	/// <summary>
	/// Forwards the five field values to Signup in this order: user name, password, its
	/// confirmation, email, its confirmation. The result arrives in SignupCallback.
	/// </summary>
	public void OnPressSignupCallback(GARVONOSignupPopup signupPopup) {
		string userMailAddress = signupPopup.GetUserMailAddress ();
		string password = signupPopup.GetPassword ();
		string confirmPassword = signupPopup.GetConfirmPassword ();
		string email = signupPopup.GetEmail ();
		string confirmEmail = signupPopup.GetConfirmEmail ();
		
		DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp ("Waiting for conecting...");
		sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang ();
		sdk.Signup(userMailAddress, password, confirmPassword, email, confirmEmail);
	}

	public void OnPressBindingAccountCallback(GARVONOBindingAccountPopup bindingAccountPopup) {

		string userName = bindingAccountPopup.GetUserName ();
		string email = bindingAccountPopup.GetEmail ();
		string confirmEmail = bindingAccountPopup.GetConfirmEmail ();
		
		DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp ("Waiting for conecting...");
		sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang ();
		// The data object is passed along with the three field values, fetched again from the
		// GARVONO object.
		sdk.BindingAccount (userName, email, confirmEmail, GameObject.Find ("GARVONO").GetComponent<JALMEVIODataObject> ());
	}

	/// <summary>
	/// Health check results are ignored here.
	/// </summary>
	public void HealthCheckCallback (GARVONO.JALMEVIOCoreSDKResult result) {
	}

	/// <summary>
	/// Branches on result.Error: an empty string means success, and each other recognised string
	/// closes the wait popup and shows result.Message. An unrecognised error string leaves
	/// everything as it is.
	/// </summary>
	public void LoginCallback (JALMEVIOCoreSDKResult result) {

		if (result.Error == string.Empty) {
			// The login popup is found by its clone name and is closed below only if it exists.
			GameObject popupWaitLogin = GameObject.Find("PopUpJALMEVIOLogin(Clone)");

			JALMEVIOAnalytic.setTrackerID(result.UserName);

			// A shown binding button marks a guest session, which is logged separately from a full
			// account login.
			if (sdk.IsShowBindingJALMEVIOAccountButton) {
				JALMEVIOAnalytic.Log(JALMEVIOAnalytic.TITLE_MAIN,"Play as Guest account");
			} else {
				JALMEVIOAnalytic.Log(JALMEVIOAnalytic.TITLE_MAIN,"Play with jalmevio account");
			}
            
			if (popupWaitLogin != null) {
				popupWaitLogin.GetComponent<GARVONOLoginPopup>().OnCloseButtonClick();
			}

			GameObject rootObj = GameObject.Find("BootTitleSceneRoot");
			// TapCollision is reached by path under the scene root because Transform.FindChild
			// also returns inactive children, which GameObject.Find does not. It is activated if
			// needed and then tapped to move on from the title.
			DRBootTitleStartTap tapObj = rootObj.transform.FindChild("D01 - X2000 - 2DCommonUI/2DUI/01_Default/TapCollision").GetComponent<DRBootTitleStartTap>();
			if(!tapObj.gameObject.activeSelf) {
				tapObj.gameObject.SetActive(true);
				tapObj.JALMEVIOTapScreen();
			} else {
				tapObj.JALMEVIOTapScreen();
			}

		} else if (result.Error == "sdk-error") {
			object jsonObject = Json.Deserialize (result.Message);
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "network-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "platform-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			// The platform error body is parsed as JSON and its "error" object inspected. Code
			// "101" with an existing-user status shows the error and then reopens a login popup,
			// unless one named PopUpJALMEVIOLogin2(Clone) is present.
			var platformErrorJson = MiniJSON.Json.Deserialize(result.JsonStr) as Dictionary<string, object>;
			Dictionary<string, object> dictError = platformErrorJson["error"] as Dictionary<string, object>;
			
			// Any other code, or no code at all, shows only the error message.
			if (dictError.ContainsKey("code")) {
				if (dictError["code"].ToString() == "101") {
					if (sdk.IsExistingUserStatus) {
						DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
						if (GameObject.Find("PopUpJALMEVIOLogin2(Clone)") == null) {
							GameObject PopUpObj = DRUtility.Instantiate(this.LoginPopupObj, this.gameObject.transform);
							this.JALMEVIOLoginPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings ();
							this.JALMEVIOLoginPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
							this.JALMEVIOLoginPopupSettings.CenterPanel = false;
							this.JALMEVIOLoginPopupSettings.Location = new Vector2(0,5);
							PopUpObj.GetComponent<GARVONOLoginPopup>().Settings = this.JALMEVIOLoginPopupSettings;
							DRPopUpUtility.Add(this.JALMEVIOLoginPopupSettings);
						}
					} else {
						DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
					}
				} else {
					DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
				}
			} else {
				DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
			}
		} else if (result.Error == "servcie-unavailable-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		}
	}

	/// <summary>
	/// On success the returned JSON's "data" object supplies a user name and password, and the
	/// guest logs in with them, so the final outcome arrives in LoginCallback. Without a "data" key
	/// nothing further happens.
	/// </summary>
	public void LoginAsGuestCallback (JALMEVIOCoreSDKResult result) {
		
		if (result.Error == string.Empty) {
			var jsonObject = MiniJSON.Json.Deserialize(result.Message) as Dictionary<string, object>;
			if (jsonObject.ContainsKey("data")) {
				
				var dict = jsonObject["data"] as Dictionary<string, object>;
				
				var userName = dict["username"].ToString();
				var password = dict["password"].ToString();
				
				sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang();
				sdk.Login(userName, password);
			}
		} else if (result.Error == "sdk-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "network-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "platform-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "servcie-unavailable-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		}

	}

	/// <summary>
	/// On success closes the signup popup if present and logs in with the user name and password
	/// carried on the result.
	/// </summary>
	public void SignupCallback (JALMEVIOCoreSDKResult result) {
		if (result.Error == string.Empty) {

			GameObject popupWaitLogin = GameObject.Find("PopUpJALMEVIOSignup(Clone)");
			if (popupWaitLogin != null) {
				popupWaitLogin.GetComponent<GARVONOSignupPopup>().OnCloseButtonClick();
			}

			sdk.Login(result.UserName, result.Password);

		} else if (result.Error == "sdk-error") {
			if (result.Error == string.Empty) {
				var jsonObject = MiniJSON.Json.Deserialize(result.Message) as Dictionary<string, object>;
				if (jsonObject.ContainsKey("data")) {
					
					var dict = jsonObject["data"] as Dictionary<string, object>;
					
					var userName = dict["username"].ToString();
					var password = dict["password"].ToString();
					
					sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang();
					sdk.Login(userName, password);
				}
			} else if (result.Error == "sdk-error") {
				DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
				DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
			} else if (result.Error == "network-error") {
				DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
				DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
			} else if (result.Error == "platform-error") {
				DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
				DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
			} else if (result.Error == "servcie-unavailable-error") {
				DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
				DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
			}
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "network-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "platform-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "servcie-unavailable-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		}
	}

	/// <summary>
	/// On success the binding popup is closed. As in the guest callback, the "data" object's
	/// username and password are then used to log in again.
	/// </summary>
	public void BindingAccountCallback (JALMEVIOCoreSDKResult result) {

		if (result.Error == string.Empty) {
			GameObject popupBindingAcc = GameObject.Find("PopUpJALMEVIOBindingAccount(Clone)");
			
			if (popupBindingAcc != null) {
				popupBindingAcc.GetComponent<GARVONOBindingAccountPopup>().OnCloseButtonClick();
			}

			var jsonObject = MiniJSON.Json.Deserialize(result.Message) as Dictionary<string, object>;
			if (jsonObject.ContainsKey("data")) {
				
				var dict = jsonObject["data"] as Dictionary<string, object>;
				
				var userName = dict["username"].ToString();
				var password = dict["password"].ToString();
				
				sdk.Lang = JALMEVIOFullPrinevoUtils.GetLang();
				sdk.Login(userName, password);
			}
		} else if (result.Error == "sdk-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "network-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "platform-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "servcie-unavailable-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		}
	}

	/// <summary>
	/// On success sets the analytics tracker to the returned user name and moves on from the title
	/// through TapCollision, as LoginCallback does. The fb-error branch shows the message whatever
	/// the Facebook account status is.
	/// </summary>
	public void FacebookLoginCallback (JALMEVIOCoreSDKResult result) {
		if (result.Error == string.Empty) {
			JALMEVIOAnalytic.setTrackerID(result.UserName);
			JALMEVIOAnalytic.Log(JALMEVIOAnalytic.TITLE_MAIN,"Play with facebook");

			GameObject rootObj = GameObject.Find("BootTitleSceneRoot");
			DRBootTitleStartTap tapObj = rootObj.transform.FindChild("D01 - X2000 - 2DCommonUI/2DUI/01_Default/TapCollision").GetComponent<DRBootTitleStartTap>();
			if(!tapObj.gameObject.activeSelf) {
				tapObj.gameObject.SetActive(true);
				tapObj.JALMEVIOTapScreen();
			} else { 
				tapObj.JALMEVIOTapScreen();
			}
		} else if (result.Error == "sdk-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "network-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "fb-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

			if (sdk.IsFBAccountStatus) {
				DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
				DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
			} else {
				DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
				DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
			}
			
		} else if (result.Error == "platform-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		} else if (result.Error == "servcie-unavailable-error") {
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(result.Message);
		}
	}
}
