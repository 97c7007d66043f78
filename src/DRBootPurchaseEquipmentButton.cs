/*
 * Drives the equipment-slot expansion purchase. At scene start the button is disabled and greyed
 * when the platform has no expansion product. A click shows either a limit-reached notice or a
 * Yes/No popup. When that popup closes after Yes, the code checks the magic stone count and starts
 * a PostShopExchange request. The request's success callback shows the new equipment maximum.
 */
using UnityEngine;

public class DRBootPurchaseEquipmentButton : DRBootPurchaseButtonBase
{
	/// <summary>シーン開始時の処理</summary>
	void OnStartScene()
	{
		// Must run first, because TempPlatformType is the key for the dictionary lookup that
		// follows.
		Initialize();
		bool exsist = DRData.DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict.ContainsKey(TempPlatformType) == true;
		RefButton.isEnabled = exsist;
		// Full white marks an available button and 0.5 grey an unavailable one. The same color is
		// applied to both the icon and the label.
		Color color = exsist ? new Color( 1f, 1f, 1f, 1f ) : new Color( 0.5f, 0.5f, 0.5f, 1f );
		RefIconSprite.color = color;
		RefLabel.color = color;
	}

	/// <summary>YesNoポップアップが消えたときの処理</summary>
	public void OnPurchasePopUpClose()
	{
		// Reads the flag set by OnPurchasePopUpButtonClick. If it is None, nothing happens.
		switch (PushButtonYesNo)
		{
			case EMSPopUpPushButtonYesNo.Yes:
				// A balance of zero or less shows the shortage notice instead of sending a
				// request.
				if(DRData.DRDataManager.Instance.EconomyManager.MagicStones <= 0)
				{
					CreateConfirmPopUp(Localization.Get( "MagicStoneShop_Shortage" ), Localization.Get( "Common_Close" ), DRCommonPopUpFrameBase.EButtonStyle.Blue);
				}
				else
				{
					// 通信開始
					DRPostShopExchangeNetworkCtrl requestClass = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostShopExchange, false, false) as DRPostShopExchangeNetworkCtrl;
					DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
					// The completion popup appears only on success, because no other event handler
					// is assigned here.
					networkEvent.OnSuccess = OnSuccessPutShopExchangeComplete;
					// Casts the platform's product ID to int and sends it with the rate value and
					// the event holder.
					requestClass.Init( (int)DRData.DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict[TempPlatformType].ID, GARVONO.JALMEVIODataObject.fullPrinevoPurchaseRate, networkEvent);
				}

				break;
			
			case EMSPopUpPushButtonYesNo.No:
				break;
		}
	}

	/// <summary>購入ボタンを押した時の処理</summary>
	public void OnClickPurchaseButton ()
	{
		// Stops with a notice once the current maximum reaches the server cap. For example, 300 >=
		// 300 shows the notice.
		if(DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax >= DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountServerMax)
		{
			CreateConfirmPopUp(Localization.Get( "MagicStoneShop_EquipmentExpansionOver" ), Localization.Get( "Common_Close" ), DRCommonPopUpFrameBase.EButtonStyle.Blue);
			return;
		}
		// Passes the product's item amount and the current maximum as format arguments 0 and 1.
		string Message = string.Format(Localization.Get("MagicStoneShop_PopUpEquipment"), DRData.DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict[TempPlatformType].Item.Amount, DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax);
		string Button1Text = Localization.Get("MagicStoneShop_PopUpEquipment_Btn_Yes");
        string Button2text = Localization.Get("MagicStoneShop_PopUpEquipment_Btn_No");
		// The back key is mapped to Button2, so it behaves like No.
		CreateSelectPopUp( Message, Button1Text, Button2text, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, OnPurchasePopUpButtonClick, OnPurchasePopUpClose );
	}

	/// <summary>購入成功時の処理</summary>
	void OnSuccessPutShopExchangeComplete ()
	{
		// 所持数確認
		string Message = string.Empty;
		string Button1Text = string.Empty;
		// Reads EquipmentCountMyMax when the success callback runs, so the message shows the value
		// held at that moment.
		Message = string.Format (Localization.Get ("MagicStoneShop_PopUpEquipmentSuccess"), DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax);
		Button1Text = Localization.Get ("MagicStoneShop_PopUpEquipmentSuccess_OK");
		CreateConfirmPopUp (Message, Button1Text, DRCommonPopUpFrameBase.EButtonStyle.Green);
	}
}
