/*
 * Runs account sign-in and payment reporting for a game against a remote platform, and keeps one
 * instance alive across scenes. Public entry methods check their input with
 * JALMEVIOAuthentication, build a WWWForm and start a Connection coroutine. That coroutine polls
 * the request for up to 15 seconds, maps transport failures to error codes and hands a result to a
 * private callback. The callback stamps session details on the result, parses the JSON "data" or
 * "error" object, updates PlayerPrefs and forwards to CoreSDKDelegate or PaymentSDKDelegate.
 * InitSDK must run first, and the isConnection flag turns away a second login, signup or binding
 * until a callback clears it.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;


namespace GARVONO
{
	public class JALMEVIOCoreSDK : MonoBehaviour
	{
		//Setup
		public JALMEVIOCoreSDKInterface CoreSDKDelegate;
		/// <summary>
		/// Receives only UpdateTransactionCallback results from the payment methods near the end of
		/// the class; when it is null those results are logged and dropped.
		/// </summary>
		public JALMEVIOPaymentInterface PaymentSDKDelegate;


		/// <summary>
		/// Static, so it is shared by every instance; only InitSDK sets it, and ResetSDKValue
		/// leaves it untouched.
		/// </summary>
		private static bool isInitSDK = false;
		/// <summary>
		/// Set by Login, Signup and BindingAccount before their work begins and cleared by every
		/// result callback; while it is true those three methods return silently without calling
		/// back.
		/// </summary>
		private bool isConnection = false;

		/// <summary>
		/// Rebuilt before each request from SDK_ANDROID_VERSION plus gameVersion and sent as the
		/// "c_v" form field.
		/// </summary>
		private string AndroidVersion = string.Empty;
		private string iOSVersion = string.Empty;

		// SDK version
		private string SDK_EDITOR_VERSION = "u_editor_";
		private string SDK_IOS_VERSION = "u_ios_";
		/// <summary>
		/// Prefix for the "c_v" value; with gameVersion "1.2" the field becomes "u_and_1.2".
		/// </summary>
		private string SDK_ANDROID_VERSION = "u_and_";

		/// <summary>
		/// Stays empty until GetDeviceInfo runs for a request; SetCoreSDKResult then copies it into
		/// each result.
		/// </summary>
		private string platformID = string.Empty;
		private string gameID = string.Empty;
		private string lang = string.Empty;
		private string countryID = string.Empty;
		private string gameVersion = string.Empty;
		private string sdkVersion = string.Empty;
		/// <summary>
		/// Copied from EvraNexAPIClient.HexDeviceTotken each time GetDeviceInfo runs.
		/// </summary>
		private string device_hash = string.Empty;

		/// <summary>
		/// Holds the credentials of the request in flight, so that the callback can attach them to
		/// the result and save them on success; the Facebook path stores the Facebook user id and
		/// access token here instead.
		/// </summary>
		private string _username_login_backup = string.Empty;
		private string _password_login_backup = string.Empty;
		/// <summary>
		/// Only the binding path sets this; the tie form sends it and SignupCallback copies it into
		/// result.Email.
		/// </summary>
		private string _email = string.Empty;

		/// <summary>
		/// Filled from the data object by BindingAccount and read back by TieRequestCallback for
		/// its second request.
		/// </summary>
		private string userID = string.Empty;
		private string sessionKey = string.Empty;

		/// <summary>
		/// Kept so that, after a relogin, ReloginToEvranexToBindingAccountCallback can repeat
		/// BindingAccount with the same user input.
		/// </summary>
		private string userName_binding_backup = string.Empty;
		private string email_binding_backup = string.Empty;
		private string confirmEmail_binding_backup = string.Empty;

		/// <summary>
		/// Static claim flag: the first instance to run Awake sets it, and every later instance
		/// sees it and destroys itself.
		/// </summary>
		private static bool isCreated;
		/// <summary>
		/// True while the "playNow" key exists; LoginAsGuestCallback sets that key and a successful
		/// binding deletes it.
		/// </summary>
		public bool IsShowBindingJALMEVIOAccountButton
		{
			get
			{
				if (PlayerPrefs.HasKey ("playNow")) {
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// Reflects the "BindingAcc" key, which SetBindingAccountStatus writes and
		/// CompleteBindingAccountStatus removes.
		/// </summary>
		public bool IsBindingAccountStatus
		{
			get
			{
				if (PlayerPrefs.HasKey ("BindingAcc")) {
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// "crv" holds the encrypted credential JSON written by SaveUserName, so this is true after
		/// any successful login, signup, guest login or binding until a Facebook retry or failure
		/// removes it.
		/// </summary>
		public bool IsExistingUserStatus
		{
			get
			{

				if (PlayerPrefs.HasKey ("crv")) {
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// "mbxfb" is written only when a Facebook login succeeds, and nothing in this class
		/// deletes it.
		/// </summary>
		public bool IsFBAccountStatus
		{
			get
			{

				if (PlayerPrefs.HasKey ("mbxfb")) {
					return true;
				} else {
					return false;
				}
			}
		}


		/// <summary>
		/// Clears the binding flag that SetBindingAccountStatus wrote; when the key is absent it
		/// only logs an error and changes nothing.
		/// </summary>
		public void CompleteBindingAccountStatus()
		{
			if(PlayerPrefs.HasKey("BindingAcc"))
			{
				PlayerPrefs.DeleteKey("BindingAcc");
				PlayerPrefs.Save();

			}
			else
			{
				Debug.LogError("Not found Binding Accout Key in Player prefs");
			}
		}

		/// <summary>
		/// Checks the keys in a fixed order, so the first match wins. With both "BindingAcc" and
		/// "playNow" saved the result is BindingAccount, and with "crv" and "mbxfb" saved it is
		/// FacebookAccount. With no keys at all the result is NewUser.
		/// </summary>
		public GARVONOStatus CurrentStatus
		{
			get
			{
				GARVONOStatus status = GARVONOStatus.NewUser;

				if (PlayerPrefs.HasKey ("BindingAcc")) {
					status = GARVONOStatus.BindingAccount;
				} else if (PlayerPrefs.HasKey ("playNow")) {
					status = GARVONOStatus.GuestAccount;
				} else if (PlayerPrefs.HasKey ("mbxfb")) {
					status = GARVONOStatus.FacebookAccount;
				} else if (PlayerPrefs.HasKey ("crv") && !PlayerPrefs.HasKey ("mbxfb")) {
					status = GARVONOStatus.EvranexAccount;
				} else {
					status = GARVONOStatus.NewUser;
				}
				return status;
			}
		}

		/// <summary>
		/// The setter reloads the language resources every time it runs, even when the value is
		/// unchanged; ResetValue must run before SDKLang is set and LoadResource must run after it.
		/// </summary>
		public string Lang 
		{
			get {return lang;}
			set 
			{
				lang = value;

				GARVONOMultilangController.ResetValue ();
				GARVONOMultilangController.SDKLang = lang;
				GARVONOMultilangController.LoadResource ();
			} 
		}

		/// <summary>
		/// Checks only local state: an initialized SDK plus saved credentials. It never contacts
		/// the server, so a session that has expired on the server still reads as logged in.
		/// </summary>
		public bool IsLoggedIn 
		{
			get
			{
				if (!isInitSDK) {
					return false;
				}
				
				if (PlayerPrefs.HasKey("crv")) 
				{
					return true;
				} 
				
				return false;
			}
		}
		//-----------------------------------------
		void Awake () 
		{
			// The survivor is marked DontDestroyOnLoad, so a scene reload such as the one in
			// SetBindingAccountStatus keeps the first instance and its state. Any copy that the
			// reloaded scene creates is destroyed.
			if (!isCreated) 
			{
				isCreated = true;
				DontDestroyOnLoad(gameObject);
			}
			
			else 
			{
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Everything is wiped first, so calling this again mid-session drops the stored user,
		/// session and any pending isConnection guard. Assigning Lang also reloads the language
		/// resources before the SDK is marked initialized.
		/// </summary>
		public void InitSDK (string gameIDParam, string langParam, string countryIDParam, string gameVersionParam)
		{
			ResetSDKValue ();
			gameID = gameIDParam;
			countryID = countryIDParam;
			gameVersion = gameVersionParam;

			//Change language
			Lang = langParam;

			isInitSDK = true;
		}
		/// <summary>
		/// userName_binding_backup is not among the fields cleared here.
		/// </summary>
		private void ResetSDKValue ()
		{
			AndroidVersion = string.Empty;
			iOSVersion = string.Empty;

			gameID = string.Empty;
			lang = string.Empty;
			countryID = string.Empty;
			gameVersion = string.Empty;
			sdkVersion = string.Empty;
			device_hash = string.Empty;


			_username_login_backup = string.Empty;
			_password_login_backup = string.Empty;
			_email = string.Empty;

			userID = string.Empty;
			sessionKey = string.Empty;

			email_binding_backup = string.Empty;
			confirmEmail_binding_backup = string.Empty;

			isConnection = false;
		}


		/// <summary>
		/// Repeats the login with the credentials saved in "crv"; when nothing is saved it returns
		/// without any callback.
		/// </summary>
		public void Login ()
		{
			if (!isInitSDK) 
			{
				Debug.LogError ("SDK has not initiated yet");
				return;
			}

			if (this.IsLoggedIn) 
			{
				Dictionary<string, object> userNameResult = LoadUserName ();
				string userNameParam = userNameResult ["username"].ToString ();
				string passwordParam = userNameResult ["password"].ToString ();

				Login (userNameParam, passwordParam);
			}
			else 
			{
				return;
			}
		}
		public void Login (string userName, string passWord)
		{
			// The busy check comes before the init check, so an uninitialized call still sets the
			// flag; LoginCallback clears it again on that path, so the flag does not stay set.
			if (!isConnection) {
				isConnection = true;
			} else {
				return;
			}
			JALMEVIOCoreSDKResult result = new JALMEVIOCoreSDKResult ();
			if (!isInitSDK) 
			{
				result.Error = "sdk-error";
				result.Message = "SDK has not initiated yet";
				LoginCallback (result);
				return;
			}

			JALMEVIOAuthentication auth = new JALMEVIOAuthentication ();

			// Each validation failure builds an "sdk-error" result with a localized message and
			// sends it through LoginCallback. That way the flag is cleared and the delegate hears
			// about the failure exactly as it would a server error.
			JALMEVIOAuthenState state = auth.CheckUserName (userName);
			switch (state) 
			{
			case JALMEVIOAuthenState.EMPTY:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(18);
				LoginCallback(result);
				return;
			case JALMEVIOAuthenState.SPACIAL_CHARACTER:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(8);
				LoginCallback(result);
				return;
			}

			state = auth.CheckPassword (passWord);
			switch (state) 
			{
			case JALMEVIOAuthenState.EMPTY:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(18);
				LoginCallback(result);
				return;
			case JALMEVIOAuthenState.NOT_MATCH_LENGTH:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(10);
				LoginCallback(result);
				return;
			}

			WWWForm form = new WWWForm();
			form.AddField ("username", userName);
			form.AddField ("password", passWord);
			form.AddField ("game_id", gameID);
			form.AddField ("lang", lang);
			form.AddField ("country_id", countryID);

			// Stored before the request starts, because LoginCallback reads these fields rather
			// than the form to fill result.UserName and result.Password and to save the
			// credentials.
			_username_login_backup = userName;
			_password_login_backup = passWord;

			// sdkVersion is updated here as well, so SetCoreSDKResult reports the same "c_v" value
			// that was sent.
			AndroidVersion = SDK_ANDROID_VERSION + gameVersion;
			sdkVersion = AndroidVersion;

			form.AddField ("c_v", AndroidVersion);

			// The native plugin is initialized before RequestCarrier, which receives this
			// GameObject's name.
			JALMEVIOUtilities.InitAndroidPlugin();
			
			JALMEVIOUtilities.RequestCarrier(gameObject.name);
			if (JALMEVIOUtilities.CarrierName != string.Empty)
			{
			}
			// GetDeviceInfo also sets platformID and device_hash on this instance as a side
			// effect, and later results depend on those fields.
			Dictionary<string, string> deviceInfo = new Dictionary<string, string>();
			deviceInfo = GetDeviceInfo (deviceInfo);
			form.AddField ("device_hash", deviceInfo["device_hash"]);
			form.AddField ("device_type", deviceInfo["device_type"]);
			form.AddField ("device_unique", deviceInfo["device_unique"]);
			StartCoroutine (Connection (EvraNexAPIClient.LOGIN_URL, form, LoginCallback));
		}

		/// <summary>
		/// Checks run in a fixed order, and the first failure reports through SignupCallback:
		/// username, password, confirmation password, their equality, each email's format, then the
		/// email pair. For example, a password "abc123" with confirmation "abc124" passes both
		/// format checks and fails only at the equality test.
		/// </summary>
		public void Signup (string userName, string passWord, string confirmPassword, string email, string confirmEmail)
		{
			if (!isConnection) {
				isConnection = true;
			} else {
				return;
			}
			JALMEVIOCoreSDKResult result = new JALMEVIOCoreSDKResult ();
			if (!isInitSDK) 
			{
				result.Error = "sdk-error";
				result.Message = "SDK has not initiated yet";
				SignupCallback (result);
				return;
			}

			JALMEVIOAuthentication auth = new JALMEVIOAuthentication ();

			// UserName Validation
			JALMEVIOAuthenState state = auth.CheckUserName (userName);
			switch (state) 
			{
			case JALMEVIOAuthenState.EMPTY:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(18);
				SignupCallback (result);
				return;
			case JALMEVIOAuthenState.SPACIAL_CHARACTER:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(8);
				SignupCallback (result);
				return;
			}
			// Password Validate
			state = auth.CheckPassword (passWord);
			switch (state) 
			{
			case JALMEVIOAuthenState.EMPTY:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(18);
				SignupCallback (result);
				return;
			case JALMEVIOAuthenState.NOT_MATCH_LENGTH:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(10);
				SignupCallback (result);
				return;
			}

			// Confirm Password
			state = auth.CheckPassword (confirmPassword);
			switch (state) 
			{
			case JALMEVIOAuthenState.EMPTY:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(11);
				SignupCallback (result);
				return;
			case JALMEVIOAuthenState.NOT_MATCH_LENGTH:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(12);
				SignupCallback (result);
				return;
			}
			// A plain ordinal string comparison, so letter case and trailing spaces count.
			if (passWord  != confirmPassword )
			{
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(13);
				SignupCallback (result); 
				return;
			}
			//-----------------

			state = auth.CheckEmail(email);
			// Only WRONG_EMAIL_FORMAT is rejected; any other state returned by CheckEmail,
			// including one for an empty address, lets the method go on.
			if(state != JALMEVIOAuthenState.WRONG_EMAIL_FORMAT)
			{

			}
			else
			{
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(15);
				SignupCallback(result);
				return;
			}

			state = auth.CheckEmail(confirmEmail);
			if(state != JALMEVIOAuthenState.WRONG_EMAIL_FORMAT)
			{

			}
			else
			{
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(16);
				SignupCallback(result);
				return;
			}

			// Catches the case where exactly one address is empty; two empty addresses pass, which
			// makes the email optional.
			if(email == string.Empty && confirmEmail != string.Empty|| email != string.Empty && confirmEmail == string.Empty)
			{
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(14);
				SignupCallback(result);
				return;
			}

			// With both addresses non-empty, they must match exactly.
			if(email != confirmEmail)
			{
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(17);
				SignupCallback(result);
				return;
			}
			//-----------
			WWWForm form = new WWWForm();
			form.AddField ("username", userName);
			form.AddField ("password", passWord);
			// With no address given, the "email" field is left out of the form entirely rather
			// than sent empty.
			if(email != string.Empty)
			{
				form.AddField ("email", email);
			}
			form.AddField ("game_id", gameID);
			form.AddField ("lang", lang);
			form.AddField ("country_id", countryID);

			// _email is not set here, so the result that SignupCallback builds carries whatever
			// the last binding stored, or an empty string after InitSDK.
			_username_login_backup = userName;
			_password_login_backup = passWord;

			AndroidVersion = SDK_ANDROID_VERSION + gameVersion;
			sdkVersion = AndroidVersion;

			form.AddField ("c_v", AndroidVersion);
			Dictionary<string, string> deviceInfo = new Dictionary<string, string>();
			deviceInfo = GetDeviceInfo (deviceInfo);
			form.AddField ("device_hash", deviceInfo["device_hash"]);
			form.AddField ("device_type", deviceInfo["device_type"]);
			form.AddField ("device_unique", deviceInfo["device_unique"]);
			StartCoroutine (Connection (EvraNexAPIClient.REGISTER_URL, form, SignupCallback));
		}
			
		/// <summary>
		/// Persists the flag before reloading scene 0; Awake then keeps this instance alive across
		/// the reload.
		/// </summary>
		public void SetBindingAccountStatus()
		{
			PlayerPrefs.SetString("BindingAcc", "1");
			PlayerPrefs.Save();

			Application.LoadLevel(0);
		}

		/// <summary>
		/// Unpacks the session values from a JALMEVIODataObject; the private overload falls back to
		/// a relogin when any of them is empty.
		/// </summary>
		public void BindingAccount (string userName, string email, string confirmEmail, JALMEVIODataObject data)
		{
			BindingAccount (userName, email, confirmEmail, data.JALMEVIOUserID, data.JALMEVIOSessionKey, data.JALMEVIOLang, data.JALMEVIOCountryID, data.JALMEVIOGameID);
		}
		/// <summary>
		/// Binding needs two server calls. A tie-code request goes out from here, and
		/// TieRequestCallback then sends the tie itself. When the supplied session is incomplete,
		/// the method logs in again with the saved credentials first, and that callback re-enters
		/// this method.
		/// </summary>
		private void BindingAccount (string userName, string email, string confirmEmail, string userID, string sessionKey, string lang, string countryID, string gameID)
		{
			if (!isConnection) {
				isConnection = true;
			} else {
				return;
			}
			JALMEVIOCoreSDKResult result = new JALMEVIOCoreSDKResult ();
			if (!isInitSDK) 
			{
				result.Error = "sdk-error";
				result.Message = "SDK has not initiated yet";
				BindingAccountCallback (result);
				return;
			}

			JALMEVIOAuthentication auth = new JALMEVIOAuthentication ();

			// UserName Validation
			JALMEVIOAuthenState state = auth.CheckUserName (userName);
			switch (state) 
			{
			case JALMEVIOAuthenState.EMPTY:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(18);
				BindingAccountCallback (result);
				return;
			case JALMEVIOAuthenState.SPACIAL_CHARACTER:
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(8);
				BindingAccountCallback (result);
				return;
			}

			// The email rules here are the same as in Signup, and failures report through
			// BindingAccountCallback.
			state = auth.CheckEmail(email);
			if(state != JALMEVIOAuthenState.WRONG_EMAIL_FORMAT)
			{

			}
			else
			{
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(15);
				BindingAccountCallback(result);
				return;
			}
			
			state = auth.CheckEmail(confirmEmail);
			if(state != JALMEVIOAuthenState.WRONG_EMAIL_FORMAT)
			{
				
			}
			else
			{
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(16);
				BindingAccountCallback(result);
				return;
			}
			
			if(email == string.Empty && confirmEmail != string.Empty|| email != string.Empty && confirmEmail == string.Empty)
			{
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(14);
				BindingAccountCallback(result);
				return;
			}
			
			if(email != confirmEmail)
			{
				result.Error = "sdk-error";
				result.Message = GARVONOMultilangObject.GetText(17);
				BindingAccountCallback(result);
				return;
			}

			// Saved before the session check, because a relogin replays these exact values.
			userName_binding_backup = userName;
			email_binding_backup = email;
			confirmEmail_binding_backup = confirmEmail;

			// A data object left with an empty session key, for example, takes the relogin path
			// instead of the tie request.
			if(userID == string.Empty || sessionKey == string.Empty || lang == string.Empty || countryID == string.Empty || gameID == string.Empty)
			{
				// isConnection stays set during the relogin; its callback clears the flag before
				// calling BindingAccount again, so the retry passes the busy check.
				ReloginToEvranexToBindingAccount();
			}
			else
			{
				WWWForm form = new WWWForm();
				form.AddField ("user_id", userID);
				form.AddField ("session_key", sessionKey);
				form.AddField ("lang", lang);
				form.AddField ("country_id", countryID);
				form.AddField ("game_id", gameID);

				// TieRequestCallback sends these fields in its second request, so they must be set
				// before this request starts.
				_email = email;
				_username_login_backup = userName;           

				this.userID = userID;
				this.lang = lang;
				this.countryID = countryID;
				this.sessionKey = sessionKey;
				
				StartCoroutine (Connection (EvraNexAPIClient.REQUEST_TIE_ACC_URL, form, TieRequestCallback));
			}
		}
		/// <summary>
		/// Sends the same login form as Login, built from the credentials decrypted out of "crv",
		/// but the response goes to a callback that resumes binding.
		/// </summary>
		private void ReloginToEvranexToBindingAccount ()
		{
			Dictionary<string, object> userNameResult = LoadUserName ();
			string userNameParam = userNameResult ["username"].ToString ();
			string passwordParam = userNameResult ["password"].ToString ();



			JALMEVIOCoreSDKResult result = new JALMEVIOCoreSDKResult ();
			if (!isInitSDK) 
			{
				result.Error = "sdk-error";
				result.Message = "SDK has not initiated yet";
				BindingAccountCallback (result);
				return;
			}
			
			WWWForm form = new WWWForm();
			
			form.AddField ("username", userNameParam);
			form.AddField ("password", passwordParam);
			form.AddField ("game_id", gameID);
			form.AddField ("lang", lang);
			form.AddField ("country_id", countryID);
			
			_username_login_backup = userNameParam;
			_password_login_backup = passwordParam;
			
			AndroidVersion = SDK_ANDROID_VERSION + gameVersion;
			sdkVersion = AndroidVersion;
			
			form.AddField ("c_v", AndroidVersion);

			Dictionary<string, string> deviceInfo = new Dictionary<string, string>();
			deviceInfo = GetDeviceInfo (deviceInfo);
			form.AddField ("device_hash", deviceInfo["device_hash"]);
			form.AddField ("device_type", deviceInfo["device_type"]);
			form.AddField ("device_unique", deviceInfo["device_unique"]);

			StartCoroutine (Connection (EvraNexAPIClient.LOGIN_URL, form, ReloginToEvranexToBindingAccountCallback));
		}

		/// <summary>
		/// Follows the same success steps as LoginCallback. It then refills the data object and
		/// passes it back into BindingAccount. Because user_id and session_key are now filled, that
		/// second pass goes straight to the tie request.
		/// </summary>
		void ReloginToEvranexToBindingAccountCallback (JALMEVIOCoreSDKResult result)
		{
			isConnection = false;
			result = SetCoreSDKResult (result);
			
			
			result.UserName = _username_login_backup;
			result.Password = _password_login_backup;
			
			if (CoreSDKDelegate == null) 
			{
				Debug.LogError ("coreSDKDelegate not set an instance of an object");
			}
			else if(result.Error != string.Empty)
			{
				BindingAccountCallback(result);
				return;
			}
			else
			{
				Dictionary<string, object> resultJson = Json.Deserialize (result.Message) as Dictionary<string, object>;
				// For Success 
				if (resultJson.ContainsKey ("data") )                  
				{
					Dictionary<string, object> data = resultJson["data"] as Dictionary<string, object>;
					SaveUserName (result.UserName, result.Password);
					if(gameObject.GetComponent<JALMEVIODataObject>() == null)
					{
						gameObject.AddComponent<JALMEVIODataObject>();
					}
					JALMEVIODataObject dataObject = GetComponent<JALMEVIODataObject>();
					result.UserName = data["user_id"].ToString();
					dataObject.JALMEVIOUserID = data["user_id"].ToString();
					dataObject.JALMEVIOSessionKey = data["session_key"].ToString();
					dataObject.JALMEVIOPlatform = result.PlatformID;
					// Takes the "lang" preference from PlayerPrefs, not the lang field of this
					// instance.
					dataObject.JALMEVIOLang = PlayerPrefs.GetString("lang");
					dataObject.JALMEVIOCountryID = result.CountryID;
					dataObject.JALMEVIOGameVersion = result.GameVersion;
					dataObject.JALMEVIODeviceHash = result.Device_hash;
					dataObject.JALMEVIOGameID = result.GameID;
					dataObject.JALMEVIOHexDeviceToken = EvraNexAPIClient.HexDeviceTotken;

					BindingAccount(userName_binding_backup, email_binding_backup, confirmEmail_binding_backup, dataObject);
				}
				
				// For Error
				else
				{
					result.Error = "platform-error";
					result.Message = ParsingPlatformMessageError (result.Message);
					BindingAccountCallback (result);
				}
			}
		}
		/// <summary>
		/// Has no init check and no busy check; the encoder builds the entire form from lang,
		/// countryID and gameID.
		/// </summary>
		public void LoginAsGuest ()
		{
			JALMEVIOCryptoEncoder encoder = new JALMEVIOCryptoEncoder ();
			WWWForm form = encoder.GetJALMEVIOToken (lang, countryID, gameID);
			StartCoroutine (Connection (EvraNexAPIClient.REQUEST_GUEST_URL, form, LoginAsGuestCallback));
		}

		/// <summary>
		/// Handles the first binding response. A "data" object carries the tie_code, which is
		/// posted with the saved session and user fields to TIE_ACC_URL, and that response goes to
		/// BindingAccountCallback. isConnection stays set between the two requests.
		/// </summary>
		private void TieRequestCallback (JALMEVIOCoreSDKResult result)
		{
			if (CoreSDKDelegate == null) 
			{
				Debug.LogError ("coreSDKDelegate not set an instance of an object");
			}

				
			// For Error
			else if(result.Error != string.Empty)
			{
				isConnection = false;

				// The failed binding's username and email are blanked before the error is
				// reported.
				result.UserName = string.Empty;
				result.Email = string.Empty;
				
				BindingAccountCallback(result);
				return;
			}
			else
			{
				Dictionary<string, object> resultJson = Json.Deserialize (result.Message) as Dictionary<string, object>;
				// For Success 
				if (resultJson.ContainsKey ("data") )                  
				{
					Dictionary<string, object> data = resultJson["data"] as Dictionary<string, object>;
					string tieCode = data["tie_code"].ToString();

					
					WWWForm form = new WWWForm();
					
					form.AddField ("tie_code", tieCode);
					form.AddField ("user_id", userID);
					form.AddField ("session_key", sessionKey);
					form.AddField ("lang", lang);
					form.AddField ("country_id", countryID);
					form.AddField ("game_id", gameID);
					form.AddField ("username", _username_login_backup);
					form.AddField ("email", _email);
					

					StartCoroutine (Connection (EvraNexAPIClient.TIE_ACC_URL, form, BindingAccountCallback));
				}
				
				// For Error
				else
				{
					isConnection = false;
					BindingAccountCallback (result);
				}
			}

		}
		/// <summary>
		/// On success the server returns a new username and password, which replace the saved
		/// credentials in "crv". The "playNow" key is deleted, so a guest account counts as a bound
		/// account from then on.
		/// </summary>
		private void BindingAccountCallback (JALMEVIOCoreSDKResult result)
		{
			isConnection = false;
			result = SetCoreSDKResult (result);
			
			if (CoreSDKDelegate == null) 
			{
				Debug.LogError ("coreSDKDelegate not set an instance of an object");
			}
			else if(result.Error != string.Empty)
			{
				Debug.LogError("Binding failed");
				CoreSDKDelegate.BindingAccountCallback (result);
			}
			else
			{
			Dictionary<string, object> resultJson = Json.Deserialize (result.Message) as Dictionary<string, object>;
				// For Success 
				if (resultJson.ContainsKey ("data") )                  
				{
				Dictionary<string, object> data = resultJson["data"] as Dictionary<string, object>;

				_username_login_backup = data["username"].ToString();
				_password_login_backup = data["password"].ToString();

				result.Error = string.Empty;
				result.UserName = _username_login_backup;
				result.Password = _password_login_backup;
					
				SaveUserName (_username_login_backup, _password_login_backup);
					
				PlayerPrefs.DeleteKey("playNow");
				PlayerPrefs.Save();

				CoreSDKDelegate.BindingAccountCallback (result);
				}
				
				// For Error
				else
				{
				Debug.LogError("Binding failed");
				result.Error = "platform-error";
				
				result.Message = ParsingPlatformMessageError (result.Message);
				CoreSDKDelegate.BindingAccountCallback (result);
				}
			}
		}
		/// <summary>
		/// Every outcome passes through here, including validation failures, and the flag is
		/// cleared first. Success saves the credentials and creates or reuses the
		/// JALMEVIODataObject component that payment forms read. result.UserName is replaced by the
		/// server's user_id.
		/// </summary>
		private void LoginCallback (JALMEVIOCoreSDKResult result)
		{
			isConnection = false;
			result = SetCoreSDKResult (result);
			
			
			result.UserName = _username_login_backup;
			result.Password = _password_login_backup;
			
			if (CoreSDKDelegate == null) 
			{
				Debug.LogError ("coreSDKDelegate not set an instance of an object");
			}
			else if(result.Error != string.Empty)
			{
				CoreSDKDelegate.LoginCallback (result);
				return;
			}

			else
			{
				Dictionary<string, object> resultJson = Json.Deserialize (result.Message) as Dictionary<string, object>;
				// For Success 
				if (resultJson.ContainsKey ("data") )                  
				{
					Dictionary<string, object> data = resultJson["data"] as Dictionary<string, object>;
					SaveUserName (result.UserName, result.Password);
					// The component is added only once; later logins overwrite the fields of the
					// same instance.
					if(gameObject.GetComponent<JALMEVIODataObject>() == null)
					{
						gameObject.AddComponent<JALMEVIODataObject>();
					}
					JALMEVIODataObject dataObject = GetComponent<JALMEVIODataObject>();
					result.UserName = data["user_id"].ToString();
					dataObject.JALMEVIOUserID = data["user_id"].ToString();
					dataObject.JALMEVIOSessionKey = data["session_key"].ToString();
					dataObject.JALMEVIOPlatform = result.PlatformID;
					dataObject.JALMEVIOLang = PlayerPrefs.GetString("lang");
					dataObject.JALMEVIOCountryID = result.CountryID;
					dataObject.JALMEVIOGameVersion = result.GameVersion;
					dataObject.JALMEVIODeviceHash = result.Device_hash;
					dataObject.JALMEVIOGameID = result.GameID;
					dataObject.JALMEVIOHexDeviceToken = EvraNexAPIClient.HexDeviceTotken;

					
					result.Error = string.Empty;
					CoreSDKDelegate.LoginCallback (result);
				}
				
				// For Error
				else
				{
					result.Error = "platform-error";
					
					result.Message = ParsingPlatformMessageError (result.Message);
					CoreSDKDelegate.LoginCallback (result);
				}
			}


		}
		/// <summary>
		/// On success the submitted credentials are saved, so IsLoggedIn and Login() can use them
		/// straight away; the delegate receives the top-level "message" instead of the raw JSON.
		/// </summary>
		private void SignupCallback (JALMEVIOCoreSDKResult result)
		{
			isConnection = false;
			result = SetCoreSDKResult (result);

			result.UserName = _username_login_backup;
			result.Password = _password_login_backup;
			result.Email = _email;

			if (CoreSDKDelegate == null) 
			{
				Debug.LogError ("coreSDKDelegate not set an instance of an object");
			}
			
			else if(result.Error != string.Empty)
			{
				CoreSDKDelegate.SignupCallback (result);
			}

			else
			{
				Dictionary<string, object> resultJson = Json.Deserialize (result.Message) as Dictionary<string, object>;
                // For Success 
				if (resultJson.ContainsKey ("data") )                  
				{
					result.Error = string.Empty;
					result.Message = resultJson ["message"].ToString();
                    SaveUserName (result.UserName, result.Password);
					CoreSDKDelegate.SignupCallback (result);
				}
				
				// For Error
				else
				{
					result.Error = "platform-error";
					
					result.Message = ParsingPlatformMessageError (result.Message);
					CoreSDKDelegate.SignupCallback (result);
				}
			}
		}
		/// <summary>
		/// Unlike the other callbacks it skips SetCoreSDKResult. On success it saves the generated
		/// guest credentials and writes the "playNow" key.
		/// </summary>
		private void LoginAsGuestCallback (JALMEVIOCoreSDKResult result)
		{
			isConnection = false;
			if (CoreSDKDelegate == null) 
			{
				Debug.LogError ("coreSDKDelegate not set an instance of an object");
			}
			else if(result.Error != string.Empty)
			{
				CoreSDKDelegate.LoginAsGuestCallback (result);
				return;
			}
			else
			{
				Dictionary<string, object> resultJson = Json.Deserialize (result.Message) as Dictionary<string, object>;
				// For Success 
				if (resultJson.ContainsKey ("data") )                  
				{
					Dictionary<string, object> data = resultJson["data"] as Dictionary<string, object>;
					string username = data["username"].ToString();
					string password = data["password"].ToString();

					SaveUserName (username, password);
					PlayerPrefs.SetString("playNow", "1");
					PlayerPrefs.Save();

					result.Error = string.Empty;
					CoreSDKDelegate.LoginAsGuestCallback (result);
				}
				
				// For Error
				else
				{
					result.Error = "platform-error";
					
					result.Message = ParsingPlatformMessageError (result.Message);
					CoreSDKDelegate.LoginAsGuestCallback (result);
				}
			}
		}
		/// <summary>
		/// On success the login backups, which hold the Facebook id and token, are saved into
		/// "crv". WaitingToLoginWithFacebook can later read them back as user_id and access_token.
		/// </summary>
		private void FacebookLoginCallback (JALMEVIOCoreSDKResult result)
		{
			isConnection = false;
			result = SetCoreSDKResult (result);
			
			if (CoreSDKDelegate == null) 
			{
				Debug.LogError ("coreSDKDelegate not set an instance of an object");
			}
			else if(result.Error != string.Empty)
			{
				CoreSDKDelegate.FacebookLoginCallback (result);
				return;
			}
			else
			{
				Dictionary<string, object> resultJson = Json.Deserialize (result.Message) as Dictionary<string, object>;
				// For Success 
				if (resultJson.ContainsKey ("data") )                  
				{
					Dictionary<string, object> data = resultJson["data"] as Dictionary<string, object>;
					if(gameObject.GetComponent<JALMEVIODataObject>() == null)
					{
                		gameObject.AddComponent<JALMEVIODataObject>();
					}
					JALMEVIODataObject dataObject = GetComponent<JALMEVIODataObject>();
					result.UserName = data["user_id"].ToString();
					dataObject.JALMEVIOUserID = data["user_id"].ToString();
					dataObject.JALMEVIOSessionKey = data["session_key"].ToString();
					dataObject.JALMEVIOPlatform = result.PlatformID;
					dataObject.JALMEVIOLang = PlayerPrefs.GetString("lang");
					dataObject.JALMEVIOCountryID = result.CountryID;
					dataObject.JALMEVIOGameVersion = result.GameVersion;
					dataObject.JALMEVIODeviceHash = result.Device_hash;
					dataObject.JALMEVIOGameID = result.GameID;
					dataObject.JALMEVIOHexDeviceToken = EvraNexAPIClient.HexDeviceTotken;

					
					// This key is not saved on its own; the PlayerPrefs.Save inside the
					// SaveUserName call that follows persists it.
					PlayerPrefs.SetString("mbxfb", "1");
					SaveUserName(_username_login_backup, _password_login_backup);
					
					result.Error = string.Empty;
					CoreSDKDelegate.FacebookLoginCallback (result);
				}
				
				// For Error
				else
				{
					result.Error = "platform-error";

					// Deleting the saved Facebook credentials stops a rejected token from being
					// offered again by WaitingToLoginWithFacebook.
					if(PlayerPrefs.HasKey("crv"))
					{
						PlayerPrefs.DeleteKey("crv");
						PlayerPrefs.Save();
					}
					
					result.Message = ParsingPlatformMessageError (result.Message);
					CoreSDKDelegate.FacebookLoginCallback (result);
				}
			}
		}

		/// <summary>
		/// Starts a health check against the current platform URL; the result arrives through
		/// CheckPlatformConnectionCallback.
		/// </summary>
		public void HelpCheck()
		{
			healthCheckPlatform();
		}

		private void healthCheckPlatform()
		{
			WWWForm form = new WWWForm ();
			form.AddField (string.Empty, string.Empty);//Empty input for POST function
			StartCoroutine(Connection(EvraNexAPIClient.CheckPlatformAvailableURL, form, CheckPlatformConnectionCallback));
		}

		/// <summary>
		/// A transport error moves EvraNexAPIClient on to its next URL and checks again, repeating
		/// until TryNextPlatformURL returns false. A response body, whether it is the JSON string
		/// "OK" or anything else, goes to the delegate unchanged.
		/// </summary>
		public void CheckPlatformConnectionCallback(JALMEVIOCoreSDKResult result)
		{
			if (result.Error == string.Empty) {
				if(result.Message == "\"OK\""){
					result.Error = string.Empty;
					CoreSDKDelegate.HealthCheckCallback (result);
				}
				else{
					CoreSDKDelegate.HealthCheckCallback (result);
				}
			} else if (EvraNexAPIClient.TryNextPlatformURL()) {
				healthCheckPlatform ();
			} else {
				CoreSDKDelegate.HealthCheckCallback (result);
			}

		}
		//This function is for connection to platform 
		private IEnumerator Connection (string url, WWWForm form, System.Action<JALMEVIOCoreSDKResult> callBackFunc)
		{
			//Post method

			WWW www = new WWW(url, form);

			// Each exit path fills this result and invokes callBackFunc at most once.
			JALMEVIOCoreSDKResult result = new JALMEVIOCoreSDKResult();

			// This check runs before the first yield. When there is no network, the callback
			// therefore runs inside the StartCoroutine call, before the calling method has
			// returned.
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				result.Error = "network-error";
				result.Message = GARVONOMultilangObject.GetText(4);
				callBackFunc (result);
				yield break;
			}

			// calculate timeout period
			float startTime = Time.time;
			bool bTimeout = false;
			// The loop yields one frame per pass. Time.time is scaled game time, so while
			// OnHideUnity holds timeScale at 0 the timeout does not advance.
			while(bTimeout == false)
			{
				if(www.isDone)
					break;
				
				// The check is strict: a request started at Time.time 3.0 times out on the first
				// frame after 18.0.
				if(15 < (Time.time - startTime))
				{
					bTimeout = true;
					break;
				}
				
				yield return 0;
			}
			
			if(bTimeout == true)
			{
				// Time out Exception
				www.Dispose();
				
				result.Error = "network-error";
				result.Message = GARVONOMultilangObject.GetText(2);
				callBackFunc (result);
				yield break;
			}
			
			// The error text is matched as a plain substring, and the first match decides the
			// code. Note the leading space in " Network is unreachable". Here a host that cannot
			// be resolved gives "platform-error", while the payment variants report it as
			// "network-error".
			if(www.error != null)
			{
				Regex regx = new Regex("Could not resolve host");
				if(regx.IsMatch(www.error))
				{
					result.Error = "platform-error";
					result.Message = GARVONOMultilangObject.GetText(4);
					callBackFunc (result);
					yield break;
				}
				regx = new Regex(" Network is unreachable");
				if(regx.IsMatch(www.error))
				{
					result.Error = "network-error";
					result.Message = "Error code :004\nUnable to connect to the internet. Make sure you turn on your wifi or cellular before you connect to the internet.";
					callBackFunc (result);
					yield break;
				}
				regx = new Regex("400 Bad Request");
				if(regx.IsMatch(www.error))
				{

					result.Error = "platform-error";
					result.Message = GARVONOMultilangObject.GetText(5);
					callBackFunc (result);
					yield break;
				}
				regx = new Regex("No address associated with hostname");
				if(regx.IsMatch(www.error))
				{
					result.Error = "network-error";
					result.Message = "Error code :004\nUnable to connect to the internet. Make sure you turn on your wifi or cellular before you connect to the internet.";
					callBackFunc (result);
					yield break;
				}

				// This is the fallback for any other transport error, and the code string is
				// spelled exactly as callers must compare it.
				result.Error = "servcie-unavailable-error";
				result.Message = GARVONOMultilangObject.GetText(6);
				callBackFunc (result);
				yield break;
			}
			
			// For Success
			if(www.text != string.Empty && www.error == null)
			{
				// A success result carries the raw body in both Message and JsonStr; callbacks
				// parse Message and UpdateTransactionCallback parses JsonStr.
				result.Error = string.Empty;
				result.Message = www.text;
				result.JsonStr = www.text;
				callBackFunc (result);
				yield break;
			}

		}
		/// <summary>
		/// Works like Connection, but tags the result so that UpdateTransactionCallback can report
		/// which purchase it concerns. ProuductID is set on the no-network, timeout and success
		/// paths, and TransactionID only on timeout and success. The matched error paths carry
		/// neither.
		/// </summary>
		private IEnumerator ConnectionPaymentForiOS (string url, WWWForm form, string productID, string transactionID, System.Action<JALMEVIOCoreSDKResult> callBackFunc)
		{
			//Post method
			WWW www = new WWW(url, form);
			
			JALMEVIOCoreSDKResult result = new JALMEVIOCoreSDKResult();
			
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				result.Error = "network-error";
				result.Message = GARVONOMultilangObject.GetText(4);
				result.ProuductID = productID;
				callBackFunc (result);
				yield break;
			}
			
			// calculate timeout period
			float startTime = Time.time;
			bool bTimeout = false;
			while(bTimeout == false)
			{
				if(www.isDone)
					break;
				
				if(15 < (Time.time - startTime))
				{
					bTimeout = true;
					break;
				}
				
				yield return 0;
			}
			
			if(bTimeout == true)
			{
				// Time out Exception
				www.Dispose();
				
				result.Error = "network-error";
				result.Message = GARVONOMultilangObject.GetText(2);
				result.ProuductID = productID;
				result.TransactionID = transactionID;
				callBackFunc (result);
				yield break;
			}
			
			if(www.error != null)
			{
				Regex regx = new Regex("Could not resolve host");
				if(regx.IsMatch(www.error))
				{
					result.Error = "network-error";
					result.Message = GARVONOMultilangObject.GetText(4);
					callBackFunc (result);
					yield break;
				}
				regx = new Regex(" Network is unreachable");
				if(regx.IsMatch(www.error))
				{
					result.Error = "network-error";
					result.Message = "Error code :004\nUnable to connect to the internet. Make sure you turn on your wifi or cellular before you connect to the internet.";
					callBackFunc (result);
					yield break;
				}
				regx = new Regex("400 Bad Request");
				if(regx.IsMatch(www.error))
				{
					
					result.Error = "platform-error";
					result.Message = GARVONOMultilangObject.GetText(5);
					callBackFunc (result);
					yield break;
				}
				regx = new Regex("No address associated with hostname");
				if(regx.IsMatch(www.error))
				{
					result.Error = "network-error";
					result.Message = "Error code :004\nUnable to connect to the internet. Make sure you turn on your wifi or cellular before you connect to the internet.";
					callBackFunc (result);
					yield break;
				}
				
				result.Error = "servcie-unavailable-error";
				result.Message = GARVONOMultilangObject.GetText(6);
				callBackFunc (result);
				yield break;
			}
			
			// For Success
			if(www.text != string.Empty && www.error == null)
			{
				result.Error = string.Empty;
				result.Message = www.text;
				result.JsonStr = www.text;
				result.ProuductID = productID;
				result.TransactionID = transactionID;
				callBackFunc (result);
				yield break;
			}
		}

		/// <summary>
		/// The same flow again, tagged for Android. Requestcode is set on every path, while
		/// ProuductID is set only on the no-network, timeout, fallback and success paths.
		/// </summary>
		private IEnumerator ConnectionPaymentForAndroid (string url, WWWForm form, string productID, string requestCode, System.Action<JALMEVIOCoreSDKResult> callBackFunc)
		{
			//Post method
			WWW www = new WWW(url, form);
			
			JALMEVIOCoreSDKResult result = new JALMEVIOCoreSDKResult();
			
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				result.Error = "network-error";
				result.Message = GARVONOMultilangObject.GetText(4);
				result.ProuductID = productID;
				result.Requestcode = requestCode;
				callBackFunc (result);
				yield break;
			}
			
			// calculate timeout period
			float startTime = Time.time;
			bool bTimeout = false;
			while(bTimeout == false)
			{
				if(www.isDone)
					break;
				
				if(15 < (Time.time - startTime))
				{
					bTimeout = true;
					break;
				}
				
				yield return 0;
			}
			
			if(bTimeout == true)
			{
				// Time out Exception
				www.Dispose();
				
				result.Error = "network-error";
				result.Message = GARVONOMultilangObject.GetText(2);
				result.ProuductID = productID;
				result.Requestcode = requestCode;
				callBackFunc (result);
				yield break;
			}
			
			if(www.error != null)
			{
				Regex regx = new Regex("Could not resolve host");
				if(regx.IsMatch(www.error))
				{
					result.Error = "network-error";
					result.Message = GARVONOMultilangObject.GetText(4);
					result.Requestcode = requestCode;
					callBackFunc (result);
					yield break;
				}
				regx = new Regex(" Network is unreachable");
				if(regx.IsMatch(www.error))
				{
					result.Error = "network-error";
					result.Message = "Error code :004\nUnable to connect to the internet. Make sure you turn on your wifi or cellular before you connect to the internet.";
					result.Requestcode = requestCode;
					callBackFunc (result);
					yield break;
				}
				regx = new Regex("400 Bad Request");
				if(regx.IsMatch(www.error))
				{

					result.Error = "platform-error";
					result.Message = GARVONOMultilangObject.GetText(5);
					result.Requestcode = requestCode;
					callBackFunc (result);
					yield break;
				}
				regx = new Regex("No address associated with hostname");
				if(regx.IsMatch(www.error))
				{
					result.Error = "network-error";
					result.Message = "Error code :004\nUnable to connect to the internet. Make sure you turn on your wifi or cellular before you connect to the internet.";
					result.Requestcode = requestCode;
					callBackFunc (result);
					yield break;
				}

				result.Error = "servcie-unavailable-error";
				result.Message = GARVONOMultilangObject.GetText(6);
				result.ProuductID = productID;
				result.Requestcode = requestCode;
				callBackFunc (result);
				yield break;
			}
			
			// For Success
			if(www.text != string.Empty && www.error == null)
			{
				result.Error = string.Empty;
				result.Message = www.text;
				result.JsonStr = www.text;
				result.ProuductID = productID;
				result.Requestcode = requestCode;
				callBackFunc (result);
				yield break;
			}
		}

		/// <summary>
		/// Writes the username and password as a JSON object, encrypted with OldEncrypt, under
		/// "crv". LoadUserName reads it back through Decrypt, so the two encoder methods must agree
		/// on the format.
		/// </summary>
		private void SaveUserName (string userNameParam, string passwordParam)
		{
			Dictionary<string, string> credentials = new Dictionary<string, string> ();
			 credentials.Add("username", userNameParam);
			 credentials.Add("password", passwordParam);

            string json = Json.Serialize(credentials);
            JALMEVIOCryptoEncoder encoder = new JALMEVIOCryptoEncoder();
            PlayerPrefs.SetString("crv", encoder.OldEncrypt(json));
            PlayerPrefs.Save();
		}
		/// <summary>
		/// Callers index "username" and "password" on the returned dictionary, so "crv" must hold
		/// the shape that SaveUserName writes.
		/// </summary>
		private Dictionary<string, object> LoadUserName ()
		{
			string credentialsText = PlayerPrefs.GetString ("crv");
            JALMEVIOCryptoEncoder encoder = new JALMEVIOCryptoEncoder();
            credentialsText = encoder.Decrypt(credentialsText);
			
			return Json.Deserialize (credentialsText) as Dictionary<string,object>;
		}

		/// <summary>
		/// Uses Add, which throws on a duplicate key, so callers must pass an empty dictionary;
		/// each caller here passes a new one. device_type is hand-built JSON, for example {"os":"2"
		/// , "version" : "&lt;os&gt;", "model": "&lt;model&gt;"}.
		/// </summary>
		private Dictionary<string, string> GetDeviceInfo (Dictionary<string,string> parameters)
		{
			string deviceUniqueIdentifier = string.Empty;
			deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier.ToString();
					platformID = "2"; //google play
					
					device_hash = EvraNexAPIClient.HexDeviceTotken;
					string os = SystemInfo.operatingSystem.ToString();
					string model = SystemInfo.deviceModel;
					
					string deviceType = "{\"os\":\"" + platformID + "\" , \"version\" : \"" + os + "\", \"model\": \"" + model + "\"}";
					
					parameters.Add("device_hash",device_hash);
					parameters.Add("device_type", deviceType);
					parameters.Add("device_unique", deviceUniqueIdentifier);

			return parameters;
		}

		/// <summary>
		/// Copies the current session fields onto the result and returns the same object, so the
		/// callbacks' reassignment changes nothing but readability.
		/// </summary>
		private JALMEVIOCoreSDKResult SetCoreSDKResult(JALMEVIOCoreSDKResult result)
		{
			result.PlatformID = platformID;
			result.Device_hash = device_hash;
			result.GameID = gameID;
			result.GameVersion = gameVersion;
			result.Lang = lang;
			result.CountryID = countryID;
			result.SdkVersion = sdkVersion;

			return result;
		}

		/// <summary>
		/// Expects a body shaped like {"error":{"message":...}} and returns only the message text.
		/// </summary>
		private string ParsingPlatformMessageError (string platformMessage)
		{
			string message = string.Empty;
			Dictionary<string, object> errorJson = Json.Deserialize (platformMessage) as Dictionary<string, object>;
			Dictionary<string, object> data = errorJson ["error"] as Dictionary<string, object>;
			message = data["message"].ToString();
			return message;
		}

		//===========================================================
		// FB Login Function
		public void RetryLoginWithFacebook()
		{
			// Removing the saved credentials first means that a failure in FBAuthCallback reports
			// an error instead of retrying again.
			if(PlayerPrefs.HasKey("crv"))
			{
				PlayerPrefs.DeleteKey("crv");
				PlayerPrefs.Save();
			}

			FB.Login ("email", FBAuthCallback);
		}

		/// <summary>
		/// Picks one of three routes. An uninitialized Facebook SDK is started and
		/// WaitingToLoginWithFacebook follows it up. A Facebook SDK that is ready but logged out
		/// gets a login prompt. An existing Facebook session goes straight to the platform login.
		/// </summary>
		public void LoginWithFacebook()
		{
			JALMEVIOCoreSDKResult result = new JALMEVIOCoreSDKResult ();
			if (!isInitSDK) 
			{
				result.Error = "sdk-error";
				result.Message = "SDK has not initiated yet";
				FacebookLoginCallback (result);
				return;
			}


			if( FB.IsInitialized == false )  
			{
				FB.Init( FacebookInitCallback,  OnHideUnity, null);
				StartCoroutine(WaitingToLoginWithFacebook());
			}
			else if(     FB.IsLoggedIn == false )  
			{
				FB.Login ("email", FBAuthCallback);

			}
			else
			{
				// The id and token are packed as JSON because EvranexLoginWithFacebook takes the
				// same JSON text that FBAuthCallback passes from result.Text.
				Dictionary<string, string> fbResult = new Dictionary<string, string>();
				fbResult.Add("user_id", FB.UserId);
				fbResult.Add("access_token", FB.AccessToken);
				string jsonStr = Json.Serialize(fbResult);
				EvranexLoginWithFacebook(jsonStr);

			}	
		}

		/// <summary>
		/// The input must contain "user_id" and "access_token" keys. Unlike Login, this method adds
		/// the carrier field when a carrier name is already known, and it sets no isConnection
		/// guard.
		/// </summary>
		private void EvranexLoginWithFacebook(string jsonStr)
		{
			Dictionary<string, object> fbResult = Json.Deserialize(jsonStr) as Dictionary<string, object>;

			_username_login_backup = fbResult["user_id"].ToString();
			_password_login_backup = fbResult["access_token"].ToString();

			WWWForm form = new WWWForm ();
			form.AddField ("fb_id", _username_login_backup);
			form.AddField ("fb_token", _password_login_backup);
			form.AddField ("game_id", gameID);
			form.AddField ("lang", lang);
			form.AddField ("country_id", countryID);
			
			AndroidVersion = SDK_ANDROID_VERSION + gameVersion;
			form.AddField ("c_v", AndroidVersion);
			Dictionary<string, string> deviceInfo = new Dictionary<string, string>();
			deviceInfo = GetDeviceInfo (deviceInfo);
			form.AddField ("device_hash", deviceInfo["device_hash"]);
			form.AddField ("device_type", deviceInfo["device_type"]);
			form.AddField ("device_unique", deviceInfo["device_unique"]);
			
			JALMEVIOUtilities.InitAndroidPlugin();
			
			JALMEVIOUtilities.RequestCarrier(gameObject.name);
			if (JALMEVIOUtilities.CarrierName != string.Empty)
			{
				form.AddField("carrier", JALMEVIOUtilities.CarrierName);
			}
			
			StartCoroutine (Connection (EvraNexAPIClient.LOGIN_WITH_FACEBOOK, form, FacebookLoginCallback));
		}


		/// <summary>
		/// Passed to FB.Init, which calls it to pause (timeScale 0) or resume (timeScale 1) the
		/// game while Facebook's UI is shown; a pause also holds the timeout in Connection.
		/// </summary>
		private void OnHideUnity (bool isGameShown)
		{
			if (!isGameShown)
			{
				// Pause the game - we will need to hide
				Time.timeScale = 0;
			}
			else
			{
				// Resume the game - we're getting focus again
				Time.timeScale = 1;
			}
		}
		
		/// <summary>
		/// Waits one second after FB.Init. If Facebook is still logged out, any credentials saved
		/// in "crv" are replayed as the Facebook id and token; with none saved, the login prompt is
		/// shown instead.
		/// </summary>
		private IEnumerator WaitingToLoginWithFacebook()
		{

			yield return new WaitForSeconds(1);
			if (FB.IsLoggedIn == false)
			{
				if(PlayerPrefs.HasKey("crv"))
				{
					Dictionary <string, object> savedCredentials = LoadUserName();
					var credentials = new Dictionary<string, string>
						{
							{ "user_id", savedCredentials["username"].ToString() },
							{ "access_token", savedCredentials["password"].ToString() }
						};
					string jsonStr = Json.Serialize(credentials);
					EvranexLoginWithFacebook(jsonStr);
				}
				
				else
				{
					FB.Login ("email", FBAuthCallback);
				}
			}
			else
			{
				var credentials = new Dictionary<string, string>
					{
						{ "user_id", FB.UserId },
						{ "access_token", FB.AccessToken }
					};
				string jsonStr = Json.Serialize(credentials);
				EvranexLoginWithFacebook(jsonStr);
			}
		}

		private void FacebookInitCallback()
		{
			FB.ActivateApp();
			// Continue with Facebook SDK
		}

		/// <summary>
		/// A failed prompt with saved credentials deletes them and restarts LoginWithFacebook once.
		/// A second failure finds no "crv" key and reports "fb-error" to the delegate, so the retry
		/// is limited to one.
		/// </summary>
		private void FBAuthCallback(FBResult result) 
		{
			if (FB.IsLoggedIn) 
			{
				EvranexLoginWithFacebook(result.Text);
			}
			else
			{
				JALMEVIOCoreSDKResult sdkResult = new JALMEVIOCoreSDKResult ();
				sdkResult.Error = "fb-error";
				sdkResult.Message = "Facebook Login : Failed";
				if(PlayerPrefs.HasKey("crv"))
				{
					PlayerPrefs.DeleteKey("crv");
					PlayerPrefs.Save();
					LoginWithFacebook();
					return;
				}
				CoreSDKDelegate.FacebookLoginCallback (sdkResult);
				return;
			}
		}

		/// <summary>
		/// Starts the three-string Connection overload, which posts the log entry and ignores the
		/// response; the other log methods differ only in the state value they send.
		/// </summary>
		public void SendPaymentLogStart(string productID)
		{
			StartCoroutine (Connection(EvraNexAPIClient.PAYMENT_TRANSACTION_LOG, productID, "create"));
		}

		public void UpdateTransactionSucessForiOS(string productID, string receiptToken, string transactionID)
		{
		}
		
		/// <summary>
		/// Always reports "success". receipt_token is left out when it is empty, but inapp_data is
		/// always sent.
		/// </summary>
		public void UpdateTransactionSucessForAndroid(string productID, string receiptToken, string transactionID, string inAppData, string requestCode)
		{
			WWWForm form = CreateWWWFormForPayment ();
			form.AddField ("iapid", productID);
			form.AddField ("status", "success");
			
			if(receiptToken != string.Empty)
			{
				form.AddField ("receipt_token", receiptToken);
			}

			form.AddField("inapp_data", inAppData);

			StartCoroutine (ConnectionPaymentForAndroid (EvraNexAPIClient.UPDATE_TRANSACTION_ANDROID_V3, form, productID, requestCode, UpdateTransactionCallback));
			
		}


		/// <summary>
		/// The iOS variant with an explicit status; the result keeps the product and transaction
		/// ids.
		/// </summary>
		private void UpdateTransaction(string productID, string receiptToken, string transactionID, string status)
		{
			WWWForm form = CreateWWWFormForPayment ();
			form.AddField ("iapid", productID);
			form.AddField ("status", status);
			
			if(receiptToken != string.Empty)
			{
				form.AddField ("receipt_token", receiptToken);
			}
			
			StartCoroutine (ConnectionPaymentForiOS (EvraNexAPIClient.UPDATE_TRANSACTION_IOS_V3, form, productID, transactionID, UpdateTransactionCallback));
		}

		/// <summary>
		/// The Android variant with an explicit status; the result keeps the product id and request
		/// code.
		/// </summary>
		private void UpdateTransaction(string productID, string receiptToken, string transactionID, string inAppData, string requestCode, string status)
		{
			WWWForm form = CreateWWWFormForPayment ();
			form.AddField ("iapid", productID);
			form.AddField ("status", status);
			
			if(receiptToken != string.Empty)
			{
				form.AddField ("receipt_token", receiptToken);
			}
			
			form.AddField ("inapp_data", inAppData);
			StartCoroutine (ConnectionPaymentForAndroid (EvraNexAPIClient.UPDATE_TRANSACTION_ANDROID_V3, form, productID, requestCode, UpdateTransactionCallback));
		}

		/// <summary>
		/// Turns the connection result into a JALMEVIOPaymentSDKResult. A success reads data.status
		/// and the top-level message. A server error reads error.message and error.code. The
		/// product, transaction and request identifiers are copied through on every path.
		/// </summary>
		private void UpdateTransactionCallback(JALMEVIOCoreSDKResult result)
		{
			JALMEVIOPaymentSDKResult r = new JALMEVIOPaymentSDKResult();
			if (PaymentSDKDelegate == null) 
			{
				Debug.LogError ("PaymentSDKDelegate not set an instance of an object");
			}
			else if(result.Error != string.Empty)
			{
				r.Error = result.Error;
				r.Message = result.Message;
				r.ProductID = result.ProuductID;
				r.TransactionID = result.TransactionID;
				r.Requestcode = result.Requestcode;
				
				PaymentSDKDelegate.UpdateTransactionCallback (r);
			}
			else
			{
				Dictionary<string, object> resultJson = Json.Deserialize (result.JsonStr) as Dictionary<string, object>;
				// For Success 
				if (resultJson.ContainsKey ("data") )                  
				{
					r.Error = string.Empty;
					r.JsonStr = result.JsonStr;
					
					Dictionary<string, object> data = resultJson["data"] as Dictionary<string, object>;
					r.status = data["status"].ToString();
					r.Message = resultJson["message"].ToString();
					r.ProductID = result.ProuductID;
					r.TransactionID = result.TransactionID;
					r.Requestcode = result.Requestcode;
					
					PaymentSDKDelegate.UpdateTransactionCallback (r);
				}
				
				// For Error
				else
				{
					r.Error = "platform-error";
					
					Dictionary<string, object> data = resultJson["error"] as Dictionary<string, object>;
					r.Message = data["message"].ToString();
					r.Code = data["code"].ToString();
					
					r.ProductID = result.ProuductID;
					r.TransactionID = result.TransactionID;
					r.Requestcode = result.Requestcode;
					r.JsonStr = result.JsonStr;
					
					PaymentSDKDelegate.UpdateTransactionCallback (r);
				}
			}
		}

		public void SendPaymentLogFinish(string productID)
		{
			StartCoroutine (Connection(EvraNexAPIClient.PAYMENT_TRANSACTION_LOG, productID, "finish"));
		}

		public void SendPaymentLogFailed(string productID)
		{
			StartCoroutine (Connection(EvraNexAPIClient.PAYMENT_TRANSACTION_LOG, productID, "fail"));
		}

		public void SendPaymentlogCancel(string productID)
		{
			StartCoroutine (Connection(EvraNexAPIClient.PAYMENT_TRANSACTION_LOG, productID, "cancel"));
		}

		/// <summary>
		/// Fire-and-forget: no callback is made and the response is never read.
		/// </summary>
		private IEnumerator Connection(string url, string productID, string status)
		{
			WWWForm form = CreateWWWFormForPayment ();
			form.AddField ("state", status);
			form.AddField ("iapid", productID);
			
			WWW www = new WWW (url, form);
			yield return www;
		}
		
		//======
		private WWWForm CreateWWWFormForPayment()
		{
			// Reads the JALMEVIODataObject that a successful login or Facebook login added;
			// GetComponent returns null until then. Here "c_v" is the bare game version, without
			// the prefix that the login forms add.
			WWWForm form = new WWWForm ();
			JALMEVIODataObject dataObject = gameObject.GetComponent<JALMEVIODataObject>();
			
			
			form.AddField ("user_id", dataObject.JALMEVIOUserID);
			form.AddField ("session_key", dataObject.JALMEVIOSessionKey);
			form.AddField ("game_id", dataObject.JALMEVIOGameID);
			form.AddField ("platform_id", dataObject.JALMEVIOPlatform);
			form.AddField ("country_id", dataObject.JALMEVIOCountryID);
			form.AddField ("lang", dataObject.JALMEVIOLang);
			form.AddField ("c_v", dataObject.JALMEVIOGameVersion);
			
			return form;
		}

	}
}
