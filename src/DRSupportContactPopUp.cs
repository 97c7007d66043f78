/*
 * Support contact popup. The mail button first asks whether a server is available, then fetches
 * the user's support contact data, and then opens a mailto link built from that server data. The
 * close button depends on Settings having been assigned by the code that created the popup, as
 * DRSupportContactButton does. The data recovery button opens an external page.
 */
using UnityEngine;
using static DRConstant;

public class DRSupportContactPopUp : DRPopUpWindowBase {
	#region Main Functions
	
	public void						OnMailContactButtonClick()
	{
		// A successful check chains to OnSuccessGetAvailableServer. No failure handler is set on
		// the event here.
		DRGetAvailableServerNetworkCtrl ctrl							= DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetAvailableServer,false,true) as DRGetAvailableServerNetworkCtrl;
		DRNetworkEventFailed evt										= new DRNetworkEventFailed();
		evt.OnSuccess													= this.OnSuccessGetAvailableServer;
		ctrl.Init(true,evt);
	}
	
	public void						OnDataRecoveryRequestButtonClick()
	{
		Application.OpenURL ("http://official.studio.example/data_transfer.html");
	}
	
	public void						OnPushCloseButton()
	{
		// Closes using the settings the creator stored in Settings, so the same popup entry is
		// removed.
		DRPopUpUtility.Close(Settings);
	}
	
	#endregion
	
	#region Private Functions

	/// <summary>
	/// Builds the same mail body as DRSupportContactButton.SettingMailFormat. Any change to the
	/// format has to be made in both places to keep support mails consistent.
	/// </summary>
	private void						SettingMailFormat(string userID,string playerName,string secretCode, System.DateTime currentTime)
	{
		string sendToMail						= "support@publisher.example";
		string subject							= "【Fairy Hero】Support Inquiry";
		
		var body = new System.Text.StringBuilder();
		if (!string.IsNullOrEmpty(userID))
		{
			body.Append("■ User ID: ");
			body.Append(userID);
			body.Append("\n\n");
		}

		if (!string.IsNullOrEmpty(playerName))
		{
			body.Append("■ Name: ");
			body.Append(playerName);
			body.Append("\n\n");
		}

		if (!string.IsNullOrEmpty(secretCode))
		{
			body.Append("■ Secret Code: ");
			body.Append(secretCode);
			body.Append("\n\n");
		}

        	body.Append("■ Date & Time that the problem occurred: ");
        	body.Append(currentTime.ToString("MM/dd HH:mm"));
        	body.Append("\n\n");
        	body.Append("■ Details (Describe what happened, or write the error message you saw here.)");
        	body.Append("\n\n\n\n");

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
        	// Percent-encoding turns the newlines and spaces in the body into %0A and %20 so the
        	// mailto query stays valid.
        	string encodedBody = body.ToString();
		subject = System.Uri.EscapeDataString(subject);
		encodedBody = System.Uri.EscapeDataString(encodedBody);
		
		Application.OpenURL("mailto:" + sendToMail + "?subject=" + subject + "&body=" + encodedBody);
	}
	
	private string					GetDeviceName()
	{
		return SystemInfo.deviceModel;
	}
	
	private void						OnSuccessGetAvailableServer()
	{
		// The contact data request starts only after the server availability check succeeds.
		DRGetUserSupportContactNetworkCtrl ctrl							= DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserSupportContact,false,false) as DRGetUserSupportContactNetworkCtrl;
		DRNetworkEvent<DRGetUserSupportContactNetworkCtrl.UserData> evt	= new DRNetworkEvent<DRGetUserSupportContactNetworkCtrl.UserData>();
		evt.OnSuccess													= this.OnSuccess;
		ctrl.Init(evt);
	}
	
	private void						OnSuccess(DRGetUserSupportContactNetworkCtrl.UserData user)
	{
		// The time comes from the server response rather than the local clock.
		SettingMailFormat(user.ID,user.Name,user.SecretCode,user.CurrentTime);
	}
	
	
	#endregion
}
