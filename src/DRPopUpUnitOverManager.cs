/*
 * Runs the popup shown when owned units reach the limit, offering slot expansion for magic stones,
 * enhancement synthesis or sale. Expansion runs through chained popups: a Yes/No prompt's click
 * handler records the choice in PushButtonYesNo and closes the prompt, and the matching close
 * handler then acts on that stored choice, either sending a shop exchange request or opening the
 * magic stone purchase scene. After a successful exchange, a result alert reuses the same stored
 * choice to decide whether to leave for the scene saved in UnitCheckData. Settings and
 * UnitOverManager are assigned by the creator before the buttons are used.
 */
using UnityEngine;
using DRData;

public class DRPopUpUnitOverManager : MonoBehaviour
{
    public GameObject PurchaseMagicStonePopUpObj;

	public DRCommonPopUpUIBase.Settings Settings { get; set; }

	public DRUnitOverManager UnitOverManager { get; set; }

	/// <summary>
	/// Key into ProductExpansionUnitsDict for the expansion cost, amount and product ID; set in
	/// OnEnable.
	/// </summary>
	private DRData.EPlatformType TempPlatformType { get; set; }

	/// <summary>
	/// Choice from the last Yes/No prompt, written by the click handlers and read afterwards by the
	/// close handlers; stays None until a button is pressed.
	/// </summary>
	private EMSPopUpPushButtonYesNo PushButtonYesNo;

	private DRCommonPopUpMessageBox.Settings SuccessPopUpSetting;
	/// <summary>
	/// Settings of the current two-button prompt, kept so the click handlers can close that exact
	/// popup.
	/// </summary>
	private DRCommonPopUpMessageBox.Settings YesNoPopUpSetting;

	public enum EMSPopUpPushButtonYesNo : int
	{
		None = 0,

		Yes = 1,

		No = 2
	}

	/// <summary>
	/// Any platform other than iPhone, the Editor included, uses the Android product entry.
	/// </summary>
	private void OnEnable()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			this.TempPlatformType = EPlatformType.iOS;
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			this.TempPlatformType = EPlatformType.Android;
		}
		else
		{
			this.TempPlatformType = EPlatformType.Android;
		}
	}

	public void OnExtensionButtonClick()
	{
        Debug.Log("OnExtensionButtonClick");
		// When the local max already equals or exceeds the server max, no expansion is offered and
		// only an alert with a close button is shown.
		if( DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax >= DRData.DRDataManager.Instance.UnitManager.UnitCountServerMax )
		{
			string text = Localization.Get( "MagicStoneShop_UnitExpansionOver" );
			string button1Text = Localization.Get( "Common_Close" );
			DRPopUpUtility.CreateAlertPopup( string.Empty, text, button1Text, DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.System, OnExchangeLimitPopUpClose );
			return;
		}

		// Cost and prompt text come from the platform's expansion product; for example, with 50
		// stones and a cost of 50 the purchase prompt is shown, and with 49 the shortage prompt is
		// shown.
		int MagicStoneValue = DRData.DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict[TempPlatformType].Cost;
		if( DRData.DRDataManager.Instance.EconomyManager.MagicStones >= MagicStoneValue )
		{
			string text = string.Format( Localization.Get( "MagicStoneShop_PopUpUnit" ), DRData.DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict[TempPlatformType].Item.Amount.ToString(), DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax.ToString() );
			string button1Text = Localization.Get( "MagicStoneShop_PopUpUnit_Btn_Yes" );
			string button2Text = Localization.Get( "MagicStoneShop_PopUpUnit_Btn_No" );
			// The back key is mapped to Button2, so it counts as No.
			YesNoPopUpSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(string.Empty, text, button1Text, button2Text, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, DRCommonPopUpUIBase.EPriorityLevel.System, this.OnPurchasePopUpButtonClick, this.OnPurchasePopUpClose);
			DRPopUpUtility.Add( YesNoPopUpSetting );
		}
		else
		{
			string title = Localization.Get( "UnitCheck_PurchaseMagicStone_PopUpTitle" );
			string text = Localization.Get( "UnitCheck_PurchaseMagicStone_PopUpMessage" );
			string button1Text = Localization.Get( "Common_Yes" );
			string button2Text = Localization.Get( "Common_No" );
			YesNoPopUpSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup( title, text, button1Text, button2Text, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, DRCommonPopUpUIBase.EPriorityLevel.System, this.OnInsufficientPopUpButtonClick, this.OnInsufficientPopUpClose );
			DRPopUpUtility.Add( YesNoPopUpSetting );
		}
	}

	/*---強化合成を行う---*/
	public void OnSyntheticButtonClick()
	{
		// Clears gacha presents and sets up the selection UI before the scene push, so
		// UnitSelectScene opens in base-selection mode with fresh synthesis data.
		DRTemporaryGameData.GachaResultData.RemovePresents();
		DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.BaseUnitSelect, DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase, "FormationTopScene", "Formation_UnitSelect_Base" );
		DRTemporaryGameData.ReinforcedSyntheticData.ResetReinforcedSyntheticData();

		UnitSelectSceneChange();

		DRPopUpUtility.Close( this.Settings );
	}

	/*---売却を行う---*/
	public void OnSaleButtonClick()
	{
		DRTemporaryGameData.GachaResultData.RemovePresents();
		DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.SaleUnitSelect, DRUnitSelectUIUtility.SelectTypeID.Sale, "FormationTopScene", "Formation_UnitSelect_Sale" );
		DRTemporaryGameData.SaleUnitData.ResetSaleUnitData();

		UnitSelectSceneChange();

		DRPopUpUtility.Close( this.Settings );
	}

	/*---要素選択画面へ遷移---*/
	public void UnitSelectSceneChange()
	{
		// Pushed onto the scene stack with a dark fade; both synthesis and sale do their setup
		// before calling this.
		DRSceneTransCtrl.Inst.PushScene( "UnitSelectScene", DRFadeManager.FadeType.DarkFade );
	}

	/// <summary>
	/// Only records the choice and closes the prompt; the purchase itself happens in
	/// OnPurchasePopUpClose, the close delegate registered alongside this one.
	/// </summary>
	public void OnPurchasePopUpButtonClick( DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		switch( buttonType )
		{
		case DRCommonPopUpUIBase.EButtonType.Button1:
			DRPopUpUtility.Close( YesNoPopUpSetting );
			PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
			break;
		case DRCommonPopUpUIBase.EButtonType.Button2:
			DRPopUpUtility.Close( YesNoPopUpSetting );
			PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
			break;
		}
	}

	public void OnPurchasePopUpClose()
	{
		// None matches neither case, so closing without any button press does nothing.
		switch( PushButtonYesNo )
		{
		case EMSPopUpPushButtonYesNo.Yes:
			{
				// The result is cast to the exchange controller; the success callback shows the
				// result alert and the fatal-error callback closes this popup.
				var communicationManager = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PostShopExchange ) as DRPostShopExchangeNetworkCtrl;

				DRNetworkEventDefault callbacks = new DRNetworkEventDefault();
				callbacks.OnSuccess = OnSuccessPutShopExchangeComplete;
				callbacks.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;

				// Sends the platform's expansion product ID together with the purchase rate value.
				communicationManager.Init( DRData.DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict.DRGetValue( TempPlatformType ).ID, 
					GARVONO.JALMEVIODataObject.fullPrinevoPurchaseRate, callbacks );
			}
			break;
		case EMSPopUpPushButtonYesNo.No:

			break;
		}
	}

	/// <summary>
	/// Close callback of the success alert; PushButtonYesNo still holds Yes from the purchase
	/// prompt at this point.
	/// </summary>
	public void OnPurchaseCheckPopUpClose()
	{
		switch( PushButtonYesNo )
		{
		case EMSPopUpPushButtonYesNo.Yes:
			// If owned units still fill the max, the popup stays open so the player can expand,
			// synthesize or sell again; for example 100 owned with max 100 returns, while 100
			// owned with max 105 continues.
			if( DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax ) return;

			string nextSceneName = DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName;
			// A true result means the helper has taken over the transition, so only this popup is
			// closed; otherwise the saved scene is pushed here.
			if( DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck( nextSceneName ) ) 
			{
				DRPopUpUtility.Close( Settings );
			}
			else
			{
				DRSceneTransCtrl.Inst.PushScene( nextSceneName, DRFadeManager.FadeType.DarkFade );

				DRPopUpUtility.Close( Settings );
			}
			break;
		case EMSPopUpPushButtonYesNo.No:

			break;
		}
	}

	public void OnExchangeLimitPopUpClose()
	{

	}

	/// <summary>
	/// Same recording pattern as OnPurchasePopUpButtonClick, applied to the shortage prompt.
	/// </summary>
	public void OnInsufficientPopUpButtonClick( DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		switch( buttonType )
		{
		case DRCommonPopUpUIBase.EButtonType.Button1:
			DRPopUpUtility.Close( YesNoPopUpSetting );
			PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
			break;
		case DRCommonPopUpUIBase.EButtonType.Button2:
			DRPopUpUtility.Close( YesNoPopUpSetting );
			PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
			break;
		}
	}

	public void OnInsufficientPopUpClose()
	{
		switch( PushButtonYesNo )
		{
		case EMSPopUpPushButtonYesNo.Yes:

			// Closes the unit-over popup before leaving for the magic stone purchase scene.
			DRPopUpUtility.Close( Settings );
			CreatePurchaseMagicStonePopup(); // 魔法石購入画面生成
			break;
		case EMSPopUpPushButtonYesNo.No:

			break;
		}
	}

	/// <summary>
	/// Returns the text of the UILabel on the named child, or an empty string when no such child
	/// exists.
	/// </summary>
	private string GetUILabelText( string GameObjectName )
	{
		string result = string.Empty;

		Transform trans = transform.Find( GameObjectName );
		if( trans )
		{
			UILabel label = trans.GetComponent<UILabel>();
			result = label.text;
		}

		return result;
	}   

	/// <summary>
	/// Builds a one-button System popup from the defaults and keeps its settings in
	/// SuccessPopUpSetting.
	/// </summary>
	private void CreateConfirmPopUp( string Message, string Button1Text, DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg, DRCommonPopUpFrameBase.EButtonStyle style )
	{
		DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		settings.Message = Message;
		settings.Button1Text = Button1Text;
		settings.Button1Style = style;
		settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		settings.OnCloseDelegate = CloseDelg;
		
		SuccessPopUpSetting = settings;	// 保存
		
		DRPopUpUtility.Add( settings );
	}

	/// <summary>
	/// Builds a green and blue two-button System popup and stores it as YesNoPopUpSetting, so the
	/// click handlers close this one.
	/// </summary>
	private void CreateSelectPopUp( string Message, string Button1Text, string Button2text, DRCommonPopUpUIBase.EBackKeyButtonType backButtonType, DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg, DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg )
	{
		DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		settings.Message = Message;
		settings.Button1Text = Button1Text;
		settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		settings.Button2Text = Button2text;
		settings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		settings.BackButtonType = backButtonType;
		settings.OnClickDelegate = ClickDelg;
		settings.OnCloseDelegate = CloseDelg;
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

		YesNoPopUpSetting = settings;

		DRPopUpUtility.Add( settings );
	}

	/// <summary>
	/// Same as CreateSelectPopUp, with a title added.
	/// </summary>
	private void CreateMagicStoneInsufficientPopUp( string Title, string Message, string Button1Text, string Button2text, 
		DRCommonPopUpUIBase.EBackKeyButtonType backButtonType, DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg,
		DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg )
	{
		DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		settings.Title = Title;
		settings.Message = Message;
		settings.Button1Text = Button1Text;
		settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		settings.Button2Text = Button2text;
		settings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		settings.BackButtonType = backButtonType;
		settings.OnClickDelegate = ClickDelg;
		settings.OnCloseDelegate = CloseDelg;
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

		YesNoPopUpSetting = settings;

		DRPopUpUtility.Add( settings );
	}

	private void CreatePurchaseMagicStonePopup()
	{
		DRSceneTransCtrl.Inst.PushScene( "PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade );
	}

	/// <summary>
	/// The message shows UnitCountMyMax as read when the success callback runs.
	/// </summary>
	private void OnSuccessPutShopExchangeComplete()
	{
		string Message = string.Empty;
		string ButtonText0 = string.Empty;

		Message = string.Format( Localization.Get( "MagicStoneShop_PopUpUnitSuccess" ), DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax );
		ButtonText0 = Localization.Get( "MagicStoneShop_PopUpUnitSuccess_OK" );

		DRPopUpUtility.CreateAlertPopup( string.Empty, Message, ButtonText0, DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.System, OnPurchaseCheckPopUpClose );
	}

	/// <summary>
	/// A fatal communication error closes the whole unit-over popup.
	/// </summary>
	private void OnCloseFatalErrorPopUp()
	{
		DRPopUpUtility.Close( Settings );
	}
}
