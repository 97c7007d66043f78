/*
 * Provides the shared logic for boot purchase buttons. It builds a one-button confirmation popup
 * and a two-button Yes/No popup through DRPopUpUtility, and it records which Yes/No button was
 * pressed. It also maps the runtime platform to a product key. A subclass first calls Initialize
 * to set TempPlatformType. CreateSelectPopUp then stores its settings in YesNoPopUpSetting and
 * registers OnPurchasePopUpButtonClick. That handler closes the stored popup and writes Yes or No
 * into PushButtonYesNo, which the subclass's close delegate reads afterwards.
 */
using UnityEngine;

public class DRBootPurchaseButtonBase : MonoBehaviour
{
	#region Enums

	/// <summary>
	/// Holds the outcome of the Yes/No popup. None is the enum's zero value, so PushButtonYesNo
	/// reads None until a button is clicked.
	/// </summary>
	public enum EMSPopUpPushButtonYesNo
	{
		None,   // なし
		Yes,    // Yesボタン
		No,     // Noボタン
	}

	#endregion

	#region Inspector properties

	/// <summary>ボタン</summary>
	public UIButton RefButton;

	/// <summary>スプライト</summary>
	public UISprite	RefIconSprite;

	/// <summary>ラベル</summary>
	public UILabel RefLabel;

	#endregion

	#region Private/Protected properties

	/// <summary>ポップアップボタン</summary>
	protected EMSPopUpPushButtonYesNo PushButtonYesNo;

	/// <summary>確認ポップアップの設定</summary>
	protected DRCommonPopUpMessageBox.Settings SuccessPopUpSetting;

	/// <summary>YesNoポップアップの設定</summary>
	protected DRCommonPopUpMessageBox.Settings YesNoPopUpSetting;

	/// <summary>プラットフォーム情報</summary>
	protected DRData.EPlatformType TempPlatformType;

	#endregion

	#region Original functions

	/// <summary>YesNoポップアップのボタン処理</summary>
	/// <param name="popupBox"></param>
	/// <param name="buttonType"></param>
	public void OnPurchasePopUpButtonClick (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Button1 maps to Yes and Button2 to No. Any other button type leaves PushButtonYesNo
		// unchanged and does not close anything. The close uses YesNoPopUpSetting, so this handler
		// only fits a popup built by CreateSelectPopUp.
		switch (buttonType)
		{
			case DRCommonPopUpUIBase.EButtonType.Button1:
				DRPopUpUtility.Close( YesNoPopUpSetting );
				// The subclass close delegate reads this value to decide whether to purchase.
				PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
				break;
			
			case DRCommonPopUpUIBase.EButtonType.Button2:
				DRPopUpUtility.Close( YesNoPopUpSetting );
				PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
				break;
		}
	}

	/// <summary>初期化</summary>
	protected void Initialize ()
	{
		// Chooses the key that subclasses use in their product dictionaries. Any platform other
		// than iPhone, including the editor, gets the Android key. Call this before any product
		// lookup.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			TempPlatformType = DRData.EPlatformType.iOS;
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			TempPlatformType = DRData.EPlatformType.Android;
		}
		else
		{
			TempPlatformType = DRData.EPlatformType.Android;
		}
	}

	/// <summary>
	/// UILabelの文章を返却する
	/// </summary>
	/// <param name="GameObjectName">オブジェクト名</param>
	/// <returns>UILabelの文章</returns>
	protected string GetUILabelText( string GameObjectName )
	{
		// Transform.Find searches only below this object, so the result is an empty string when no
		// child has that name.
		string find_text = string.Empty;
		Transform trans = transform.Find( GameObjectName );
		if ( trans )
		{
			UILabel uilabel = trans.GetComponent<UILabel>();
			find_text = uilabel.text;
		}
		return find_text;
	}

	/// <summary>確認ポップアップを作る</summary>
	/// <param name="Message">文章</param>
	/// <param name="Button1Text">ボタン1の文章</param>
	/// <param name="style">ボタンスタイル</param>
	protected void CreateConfirmPopUp( string Message, string Button1Text, DRCommonPopUpFrameBase.EButtonStyle style ) 
	{
		// Starts from fresh default settings on every call and overwrites SuccessPopUpSetting, so
		// only the latest confirmation popup is referenced. The back key acts as its single
		// button.
		SuccessPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		SuccessPopUpSetting.NumberOfButtons   = DRCommonPopUpUIBase.EButtonNumber.One;
		SuccessPopUpSetting.Message           = Message;
		SuccessPopUpSetting.Button1Text       = Button1Text;
		SuccessPopUpSetting.Button1Style      = style;
		SuccessPopUpSetting.BackButtonType    = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		SuccessPopUpSetting.PriorityLevel     = DRCommonPopUpUIBase.EPriorityLevel.System;
		DRPopUpUtility.Add( SuccessPopUpSetting );
	}

	/// <summary>追加の購入するか聞くポップアップを作る</summary>
	/// <param name="Message">文章</param>
	/// <param name="Button1Text">ボタン1の文章</param>
	/// <param name="Button2text">ボタン2の文章</param>
	/// <param name="backButtonType">戻るキーが押された場合の挙動</param>
	/// <param name="ClickDelg">ボタン押した時の挙動</param>
	/// <param name="CloseDelg">閉じた時の挙動</param>
	protected void CreateSelectPopUp( string Message, string Button1Text, string Button2text, DRCommonPopUpUIBase.EBackKeyButtonType backButtonType, DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg, DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg ) 
	{
		// Button1 is styled green and Button2 blue. The settings are kept in YesNoPopUpSetting so
		// that OnPurchasePopUpButtonClick can close this exact popup.
		DRCommonPopUpMessageBox.Settings Settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		Settings.NumberOfButtons   = DRCommonPopUpUIBase.EButtonNumber.Two;
		Settings.Message           = Message;
		Settings.Button1Text       = Button1Text;
		Settings.Button1Style      = DRCommonPopUpFrameBase.EButtonStyle.Green;
		Settings.Button2Text       = Button2text;
		Settings.Button2Style      = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		Settings.BackButtonType    = backButtonType;
		Settings.OnClickDelegate   = ClickDelg;
		Settings.OnCloseDelegate   = CloseDelg;
		Settings.PriorityLevel     = DRCommonPopUpUIBase.EPriorityLevel.System;
		YesNoPopUpSetting = Settings;
		DRPopUpUtility.Add( Settings );
	}

	#endregion
}
