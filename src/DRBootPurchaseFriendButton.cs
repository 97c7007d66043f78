/*
 * Drives the friend-limit expansion purchase in the same way as the equipment button. The
 * differences are that it reads friend counts from UserManager and ProductExpansionFriendsDict. At
 * scene start the button is greyed when no product exists for the platform. A click shows a limit
 * notice or a Yes/No popup. Choosing Yes with a positive stone balance sends PostShopExchange, and
 * success shows the new friend maximum.
 */
using UnityEngine;

public class DRBootPurchaseFriendButton : DRBootPurchaseButtonBase
{
	/// <summary>シーン開始時の処理</summary>
	void OnStartScene()
	{
		// TempPlatformType must be set before the friend product dictionary is checked.
		Initialize();
		bool exsist = DRData.DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict.ContainsKey(TempPlatformType) == true;
		RefButton.isEnabled = exsist;
		// Uses white when a product exists and 0.5 grey otherwise, for both the icon and the
		// label.
		Color color = exsist ? new Color( 1f, 1f, 1f, 1f ) : new Color( 0.5f, 0.5f, 0.5f, 1f );
		RefIconSprite.color = color;
		RefLabel.color = color;
	}

	/// <summary>YesNoポップアップが消えたときの処理</summary>
	public void OnPurchasePopUpClose()
	{
		// PushButtonYesNo was written by the base click handler. None and No both end without
		// action.
		switch (PushButtonYesNo)
		{
		    case EMSPopUpPushButtonYesNo.Yes:
				// Shows the shortage notice when the balance is zero or negative.
				if(DRData.DRDataManager.Instance.EconomyManager.MagicStones <= 0)
				{
					CreateConfirmPopUp(Localization.Get( "MagicStoneShop_Shortage" ), Localization.Get( "Common_Close" ), DRCommonPopUpFrameBase.EButtonStyle.Blue);
				}
				else
				{
					// 通信開始
					DRPostShopExchangeNetworkCtrl requestClass = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostShopExchange, false, false) as DRPostShopExchangeNetworkCtrl;
					DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
					networkEvent.OnSuccess = OnSuccessPutShopExchangeComplete;
					// The platform's friend product ID is cast to int and sent.
					// OnSuccessPutShopExchangeComplete runs on success.
					requestClass.Init( (int)DRData.DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict[TempPlatformType].ID, GARVONO.JALMEVIODataObject.fullPrinevoPurchaseRate, networkEvent);
				}

		        break;
		    
		    case EMSPopUpPushButtonYesNo.No:
		        break;
		}
	}

	/// <summary>購入ボタンを押した時の処理</summary>
	public void OnClickPurchaseButton ()
	{
		// When FriendCountMyMax is at or above FriendCountServerMax, for example 50 >= 50, a
		// notice is shown and no popup opens.
		if(DRData.DRDataManager.Instance.UserManager.FriendCountMyMax >= DRData.DRDataManager.Instance.UserManager.FriendCountServerMax)
		{
			CreateConfirmPopUp(Localization.Get( "MagicStoneShop_FriendExpansionOver" ), Localization.Get( "Common_Close" ), DRCommonPopUpFrameBase.EButtonStyle.Blue);
			return;
		}
		// The item amount of the friend product and the current friend maximum fill the first two
		// format slots.
		string Message = string.Format(Localization.Get("MagicStoneShop_PopUpFriend"), DRData.DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict[TempPlatformType].Item.Amount, DRData.DRDataManager.Instance.UserManager.FriendCountMyMax);
		string Button1Text = Localization.Get("MagicStoneShop_PopUpFriend_Btn_Yes");
        string Button2text = Localization.Get("MagicStoneShop_PopUpFriend_Btn_No");
		// The back key acts as Button2 (No). OnPurchasePopUpClose evaluates the choice.
		CreateSelectPopUp( Message, Button1Text, Button2text, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, OnPurchasePopUpButtonClick, OnPurchasePopUpClose );
	}

	/// <summary>購入成功時の処理</summary>
	void OnSuccessPutShopExchangeComplete ()
	{
		// 所持数確認
		string Message = string.Empty;
		string Button1Text = string.Empty;
		// FriendCountMyMax is read at callback time.
		Message = string.Format (Localization.Get ("MagicStoneShop_PopUpFriendSuccess"), DRData.DRDataManager.Instance.UserManager.FriendCountMyMax);
		Button1Text = Localization.Get ("MagicStoneShop_PopUpFriendSuccess_OK");
		CreateConfirmPopUp (Message, Button1Text, DRCommonPopUpFrameBase.EButtonStyle.Green);
	}
}
