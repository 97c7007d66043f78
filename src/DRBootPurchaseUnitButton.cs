/*
 * A button for unit capacity expansion, paid with magic stones. OnStartScene runs the base
 * Initialize and enables the button only when the economy data has an expansion product for
 * TempPlatformType; otherwise the icon and label are greyed. A click first checks the unit cap,
 * then opens a Yes/No popup. That popup's close handler reads PushButtonYesNo from the base class
 * and posts the shop exchange, and success shows the new unit maximum.
 */
using UnityEngine;
using DRData;

public class DRBootPurchaseUnitButton : DRBootPurchaseButtonBase
{
	void OnStartScene()
	{
		const bool setEnabled = true;
		Initialize();
		
		// Comparing ContainsKey to the constant true is just the key check: with no product for
		// this platform the button stays disabled.
		bool isSetEnabled       = DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict.ContainsKey(TempPlatformType) == setEnabled;
		RefButton.isEnabled     = isSetEnabled;

		// The disabled state uses 0.5 grey RGB at full alpha.
		Color topMostItemColor = isSetEnabled ? new Color(1.0f , 1.0f , 1.0f , 1.0f) : new Color(0.5f , 0.5f , 0.5f , 1.0f); 
	
		RefIconSprite.color  = topMostItemColor;
		RefLabel.color       = topMostItemColor;
	}


	public void OnPurchasePopUpClose()
	{
		switch(PushButtonYesNo)
		{
		case EMSPopUpPushButtonYesNo.Yes:
                // Only a zero or negative balance is refused here; any positive balance goes on to
                // the server request.
                if( DRDataManager.Instance.EconomyManager.MagicStones <= 0 )
			{
				CreateConfirmPopUp(Localization.Get("MagicStoneShop_Shortage"), Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue);
				
			}
			else
			{
				DRPostShopExchangeNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostShopExchange, false, false) as DRPostShopExchangeNetworkCtrl;
				
				DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
				networkEvent.OnSuccess      += OnSuccessPutShopExchangeComplete;
				// Only success gets a handler. The ID sent is the platform's expansion product ID
				// cast to int.
				networkCtrl.Init((int)DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict[TempPlatformType].ID, GARVONO.JALMEVIODataObject.fullPrinevoPurchaseRate, networkEvent);
			}
			break;
		case EMSPopUpPushButtonYesNo.No:		
			break;
		}
	}

	public void OnClickPurchaseButton()
	{
		// At or above the server maximum, a notice is shown and no purchase popup opens.
		if(DRDataManager.Instance.UnitManager.UnitCountMyMax >= DRDataManager.Instance.UnitManager.UnitCountServerMax)
		{
			CreateConfirmPopUp(Localization.Get("MagicStoneShop_UnitExpansionOver"),
			                   Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue);
			return;
		}

		string tempMessage = string.Format(Localization.Get("MagicStoneShop_PopUpUnit"), 
		                DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict[TempPlatformType].Item.Amount, 
		                DRDataManager.Instance.UnitManager.UnitCountMyMax);
		string tempButton1 = Localization.Get("MagicStoneShop_PopUpUnit_Btn_Yes");
		string tempButton2 = Localization.Get("MagicStoneShop_PopUpUnit_Btn_No");
		CreateSelectPopUp(tempMessage, tempButton1, tempButton2, DRCommonPopUpUIBase.EBackKeyButtonType.Button2,OnPurchasePopUpButtonClick, OnPurchasePopUpClose);
	}
	
	void OnSuccessPutShopExchangeComplete()
	{
		string tempTitle = string.Empty;
		string tempMessage = string.Empty;
		
		// UnitCountMyMax is read after the exchange succeeds, so the title shows the maximum as it
		// stands at that point.
		tempTitle = string.Format(Localization.Get("MagicStoneShop_PopUpUnitSuccess"), DRDataManager.Instance.UnitManager.UnitCountMyMax);
		tempMessage = Localization.Get("MagicStoneShop_PopUpUnitSuccess_OK");
		CreateConfirmPopUp(tempTitle, tempMessage, DRCommonPopUpFrameBase.EButtonStyle.Green);
	}
}
