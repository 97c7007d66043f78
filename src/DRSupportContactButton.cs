/*
 * Handles support actions. The boot-title button opens the contact popup, the FAQ button opens a
 * web view, and the contact button builds a mailto link. The mail uses the locally cached player
 * ID, name, secret code and server time, followed by a fixed block of device and payment details.
 * The whole body is percent-encoded before the mail client is opened.
 */
using UnityEngine;
using DRData;

public class DRSupportContactButton : MonoBehaviour {
	
	#region Exported Variables
	
	[SerializeField] private		GameObject				RefSupportContactPopUpObj;
	#endregion

	public void OnPushBootTitleContactButton()//ブートタイトル時に、サーバーから連絡先を受け取れない対策
	{
		// Does nothing when no popup prefab is assigned.
		if(RefSupportContactPopUpObj == null)
			return;
		
		// Creates the popup under this button. The popup is given its settings so its own close
		// button can pass them to DRPopUpUtility.Close.
		GameObject popUpObj							= DRUtility.Instantiate(RefSupportContactPopUpObj,gameObject.transform);
		DRPopUpOriginalBox.Settings popUpSetting	= DRPopUpUtility.GetDefaultOriginalPopupSettings();
		DRSupportContactPopUp popUpWindow			= popUpObj.GetComponent<DRSupportContactPopUp>();
		
		popUpSetting.Panel							= popUpObj.GetComponent<UIPanel>();
		popUpSetting.CenterPanel					= false;
		// The popup is not centered and sits 15 units above the panel origin.
		popUpSetting.Location						= new Vector2(0,15f);
		popUpWindow.Settings						= popUpSetting;
		DRPopUpUtility.Add							(popUpSetting);
	}

	#region Main Functions
	
	public void						OnPushContactButton()
	{
		string userId							= DRDataManager.Instance.UserManager.Player.InviteCode;
		string playerName						= DRDataManager.Instance.UserManager.Player.Name;
		string secretCode						= DRDataManager.Instance.UserManager.Player.SecretCode;
		
		// Uses locally cached player data and the local server clock, unlike
		// DRSupportContactPopUp, which fetches these values from the server first.
		SettingMailFormat(userId,playerName,secretCode,DRServerTime.Time);
	}

	public void						OnPushFAQButton()
	{
		DRWebViewSceneController.OpenWebViewScene(DRCommonUIUtility.FAQPageUrl, Localization.Get("Support_FAQ"), true);
	}

	#endregion
	
	#region Private Functions
	
	private void						SettingMailFormat(string userID,string playerName,string secretCode, System.DateTime currentTime)
	{
		string sendToMail						= "support@publisher.example";
		string subject							= "【Fairy Hero】Support Inquiry";
		
		var body = new System.Text.StringBuilder();
		// Each identification line is added only when its value is non-empty, so missing values
		// leave no empty label.
		if ( !string.IsNullOrEmpty(userID) )
		{
			body.Append("■ User ID: ");
			body.Append(userID);
			body.Append("\n\n");
		}
		if ( !string.IsNullOrEmpty(playerName) )
		{
			body.Append("■ Name: ");
			body.Append(playerName);
			body.Append("\n\n");
		}
		if ( !string.IsNullOrEmpty(secretCode) )
		{
			body.Append("■ Secret Code: ");
			body.Append(secretCode);
			body.Append("\n\n");
		}

        	body.Append("■ Date & Time that the problem occurred: ");
        	// Formats the time as month/day hour:minute with no year.
        	body.Append(currentTime.ToString("MM/dd HH:mm"));
        	body.Append("\n\n");
		body.Append("■ Details (Describe what happened, or write the error message you saw here.)");
		body.Append("\n\n\n\n");
		
		// Everything below this marker is one value per line: user agent, encrypted transaction
		// ID, recent receipt, encrypted error status, then device model.
		body.Append("--We will need the information below. Please do not make any changes.--");
		body.Append("\n");
		body.Append(UserAgent.GetUserAgent());
		body.Append("\n");
		body.Append(PaymentController.GetCryptedTransactionID());
		body.Append("\n");
		body.Append(PaymentController.GetRecentReceipt());
		body.Append("\n");
		body.Append(PaymentController.GetCryptedErrorStatus());
		body.Append("\n");
		body.Append(GetDeviceName());
        	string encodedBody = body.ToString();
		// Both parts must be percent-encoded for the mailto query, so newlines become %0A and
		// spaces become %20. The recipient address is not encoded.
		subject = System.Uri.EscapeDataString(subject);
		encodedBody = System.Uri.EscapeDataString(encodedBody);
		
		Application.OpenURL("mailto:" + sendToMail + "?subject=" + subject + "&body=" + encodedBody);
	}
	
	private string					GetDeviceName()
	{
		return SystemInfo.deviceModel;
	}
	
	#endregion
}
