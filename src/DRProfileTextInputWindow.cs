/*
 * Edits either the player's name or greeting and sends it to the server through a network control.
 * The input is refilled from the stored player data at scene start, after a success, and after a
 * failure. A failure shows an error popup before the input is restored.
 */
using UnityEngine;

public class DRProfileTextInputWindow : MonoBehaviour {
	
	#region Exported Variables


	/// <summary>
	/// Chooses which profile field this window reads, shows and sends.
	/// </summary>
	public				ProfileTextTypeID		ProfileTextType																	= ProfileTextTypeID.Name;
	public UIInput									TextInput;
	
	#endregion
	
	
	#region Main Functions
	
	public				void				OnStartScene()
	{
		SetDefaultText();
	}

	private				void				OnFailed()
	{
		CreateErrorPopUp();
		// Restores the stored value after the error popup, since the edit was not applied.
		SetDefaultText();
	}
	
	private				void				OnSuccess()
	{
		SetDefaultText();
	}
	
	public				void				OnSubmit()
	{
		// Strips trailing pipe characters only, so "Bob||" becomes "Bob". Leading and inner pipes
		// are kept.
		string text 					= TextInput.value.TrimEnd('|');
		if(ProfileTextType == ProfileTextTypeID.Name)
		{
			// An empty name is not sent. A greeting has no such check and can be sent empty.
			if(string.IsNullOrEmpty(text))
				return;

			// Percent-encodes the text before sending, so a space becomes %20.
			text						= System.Uri.EscapeDataString(text);
			DRPutUserNetworkCtrl ctrl		= DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUser,false,false) as DRPutUserNetworkCtrl;
			DRNetworkEventDefault evt		= new DRNetworkEventDefault();
			evt.OnSuccess					= this.OnSuccess;
			// Failure is reported when the network notice popup closes, which triggers OnFailed.
			evt.OnCloseNoticePopUp			= this.OnFailed;
			ctrl.Init(text,evt);
		}
		else if(ProfileTextType == ProfileTextTypeID.Greeting)
		{
			text						= System.Uri.EscapeDataString(text);
			DRPutUserCommentNetworkCtrl ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutComment,false,false) as DRPutUserCommentNetworkCtrl;
			DRNetworkEventDefault evt		= new DRNetworkEventDefault();
			evt.OnSuccess					= this.OnSuccess;
			evt.OnCloseNoticePopUp			= this.OnFailed;
			ctrl.Init(text,evt);
		}
	}
	
	#endregion
	
	#region Private Functions
	
	private void					SetDefaultText()
	{
		if(ProfileTextType == ProfileTextTypeID.Greeting)
		{
			TextInput.value				= DRData.DRDataManager.Instance.UserManager.Player.Greeting;
		}
		else if(ProfileTextType == ProfileTextTypeID.Name)
		{
			TextInput.value				= DRData.DRDataManager.Instance.UserManager.Player.Name;
		}
	}
	
	private void					CreateErrorPopUp()
	{
		DRCommonPopUpMessageBox.Settings setting 				= DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		setting.NumberOfButtons									= DRCommonPopUpUIBase.EButtonNumber.One;
		setting.Message											= Localization.Get("Profile_ErrorPopUp_Title");
		setting.Button1Text										= Localization.Get("Profile_ErrorPopUp_Close");
		setting.Button1Style									= DRCommonPopUpFrameBase.EButtonStyle.Blue;
		// The back key acts as the popup's only button.
		setting.BackButtonType									= DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		setting.PriorityLevel									= DRCommonPopUpUIBase.EPriorityLevel.System;
		
		DRPopUpUtility.Add(setting);
	}
	
	#endregion
	
	
	#region Enumerator
	
	public enum ProfileTextTypeID : int
	{
		Name,
		Greeting,
	}
	
	#endregion
}
