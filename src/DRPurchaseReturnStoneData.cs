/*
 * One row in the return stone purchase popup. It shows the name, amount, cost and item texture of
 * a shop product, and confirms a purchase before handing it to the owning
 * DRPurchaseReturnStonePopUp.
 */
using UnityEngine;
using DRData;

public class DRPurchaseReturnStoneData : MonoBehaviour
{
	public UILabel      ReturnStoneLabel;
	public UILabel      ReturnStoneNumLabel;
	public UILabel      ValueLabel;
	public UITexture      ItemTexture;
	
	
	DRPurchaseReturnStonePopUp              PurchaseReturnStonePopUp;
	bool                                                    IsPurchaseReturnStone= false;
	DRData.DRDataShopProduct            ShopProductData;
	
	public void SettingReturnStoneData(DRData.DRDataShopProduct shopProductData, DRPurchaseReturnStonePopUp popUp)
	{
		ShopProductData = shopProductData;
		PurchaseReturnStonePopUp = popUp;
		// Cleared on each setup so a reused row does not carry over an earlier Yes.
		IsPurchaseReturnStone = false;

		ReturnStoneLabel.text    = ShopProductData.Name;
		ReturnStoneNumLabel.text = string.Format(Localization.Get("Common_Item_Value"), ShopProductData.Item.Amount.ToString());
		// The cost is formatted with the same item value template as the amount.
		ValueLabel.text    = string.Format(Localization.Get("Common_Item_Value"), ShopProductData.Cost.ToString());
		
 		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, ShopProductData.Item, ItemTexture);
	}
	
	public void OnClickPurchaseButton()
	{		
		DRCommonPopUpMessageBox.Settings PopUpSetting   = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		
		string tempMessage = string.Format(Localization.Get("ReturnStoneShop_Purchase_Message"), ShopProductData.Item.Amount.ToString(), ShopProductData.Cost.ToString());
		PopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		PopUpSetting.Message         = tempMessage;
		PopUpSetting.Button1Text     = Localization.Get("MagicStoneShop_PopUpMagicStone_Btn_Yes");
		PopUpSetting.Button1Style    = DRCommonPopUpFrameBase.EButtonStyle.Green;
		PopUpSetting.Button2Text     = Localization.Get("MagicStoneShop_PopUpMagicStone_Btn_No");
		PopUpSetting.Button2Style    = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		PopUpSetting.BackButtonType  = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		PopUpSetting.OnClickDelegate = OnPurchaseCheckPopUpButtonClick;
		PopUpSetting.OnCloseDelegate = OnPurchaseCheckPopUpClose;
		PopUpSetting.PriorityLevel   = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		
		DRPopUpUtility.Add(PopUpSetting);
	}
	
	void OnPurchaseCheckPopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Records whether Button1 (Yes) was pressed before closing; the close handler below reads
		// this flag, so this step must run first.
		IsPurchaseReturnStone = buttonType == DRCommonPopUpUIBase.EButtonType.Button1;

		popupBox.Close();
	}
	
	void OnPurchaseCheckPopUpClose()
	{
		// A close without a Yes starts nothing; the back key is mapped to Button2.
		if(!IsPurchaseReturnStone)
		{
			return;
		}
		
		// The popup owner carries out the purchase with this row's product.
		PurchaseReturnStonePopUp.StartPurchaseReturnStone(ShopProductData);
	}
}
