/*
 * Drives one row of the paid magic stone list: it fills labels, price and texture from a shop
 * product, lays the row out for a normal or bonus offer, and runs the purchase flow. The list
 * calls the public SetUpPurchaseMagicStoneData, which stores the list so later results can call
 * ReCreateList. A click opens a Yes/No popup. Its click handler sets ConfirmOk before its close
 * handler StartPurchase reads it, so a purchase starts only after a Yes. Network results come back
 * through OnSuccessPurchase and OnCancelPurchase, which both rebuild the list. A bonus countdown
 * refreshes every five seconds while the row is enabled.
 */
using System;
using UnityEngine;

public class DRBootPurchaseMagicStoneButton : MonoBehaviour
{
	public UILabel       MagicStoneLabel    ;
	public UILabel       MagicStoneNumLabel;
	public UILabel       ValueLabel;
	public UITexture     ItemTexture;
	public Transform     ItemDataTransform;
	public Transform     PriceDataTransform;
	public Transform     ButtonTransform;
	public Transform     BonusDataTransform;
	public UILabel       BonusLimitLabel;
	public UILabel       BonusTextLabel;
	public UILabel       BonusMagicStoneValueLabel;
	public UISprite      BonusIconSprite;
	public Transform     RefTweenParentTransform;

	/// <summary>
	/// Row layout without a bonus. The bonus set below moves item data up 7 (26 to 33), price data
	/// down 23 (-14 to -37) and the button down 17 (4 to -13) to leave room for the bonus block.
	/// </summary>
	Vector3 NormalItemDataPosition  = new Vector3(0.0f ,26.0f ,0.0f);
	Vector3 NormalPriceDataPosition = new Vector3(0.0f ,-14.0f ,0.0f);
	Vector3 NormalButtonPosition    = new Vector3(206.0f ,4.0f ,0.0f);

	Vector3 BonusItemDataPosition  = new Vector3(0.0f ,33.0f ,0.0f);
	Vector3 BonusPriceDataPosition = new Vector3(0.0f ,-37.0f ,0.0f);
	Vector3 BonusButtonPosition    = new Vector3(206.0f ,-13.0f  ,0.0f);

	PaymentController					   PaymentCtrl;
	/// <summary>
	/// Settings of the most recent one-button notice; each CreateConfirmPopUp call replaces it.
	/// </summary>
	DRCommonPopUpMessageBox.Settings       SuccessPopUpSetting;
	DRData.DRDataShopProduct               ShopProductData;
	/// <summary>
	/// Set by the confirm popup's click handler. StartPurchase reads it, then clears it, when that
	/// popup closes.
	/// </summary>
	bool                                   ConfirmOk = false;
	DRPurchaseMagicStoneListBase           PurchaseMagicStoneManager;
	/// <summary>
	/// IsActiveBonus is fixed at each setup. IsFinishedBonusTime becomes true once CheckTime sees
	/// that the bonus end has been reached, and it then blocks purchases in OnClickPurchaseButton.
	/// </summary>
	bool                                   IsActiveBonus;
	bool                                   IsFinishedBonusTime;

	void OnDisable()
	{
		// Stops the repeating bonus countdown started by SetBonusData so it does not keep running
		// on a disabled row.
		if(IsInvoking("CheckTime"))
		{
			CancelInvoke("CheckTime");
		}
	}

	void OnSuccessPurchase()
	{
		CreateConfirmPopUp(Localization.Get("Communication_Purchase_Complete"),
		                   Localization.Get("Communication_Purchase_Description"),
		                   Localization.Get("Common_Close"));

		// Stays null until the public setup overload has stored it.
		if(PurchaseMagicStoneManager != null)
		{
			PurchaseMagicStoneManager.ReCreateList();
		}
	}

	void OnCancelPurchase()
	{
        // Only Android shows a cancel notice; on other platforms a cancel just rebuilds the list.
        if(Application.platform == RuntimePlatform.Android)
		{
			CreateConfirmPopUp(string.Empty,
			                   Localization.Get("Communication_Purchase_Cancel"),
			                   Localization.Get("Common_Close"));
		}

		if(PurchaseMagicStoneManager != null)
		{
			PurchaseMagicStoneManager.ReCreateList();
		}
	}

	void OnDeferredPurchase()
	{		
	}

	public void SetUpPurchaseMagicStoneData(DRData.DRDataShopProduct shopProductData, DRPurchaseMagicStoneListBase purchaseMagicStoneManager)
	{
		PurchaseMagicStoneManager = purchaseMagicStoneManager;
		SetUpPurchaseMagicStoneData(shopProductData);
	}

	public void OnClickPurchaseButton()
	{
		// When CheckTime has marked an active bonus as ended, no purchase popup opens. The alert's
		// close handler rebuilds the list, which sets the row up again and recomputes
		// IsActiveBonus from the server time.
		if(IsActiveBonus && IsFinishedBonusTime)
		{
			DRPopUpUtility.CreateAlertPopup(string.Empty, 
			                                Localization.Get("ReturnStoneShop_FinishedBonus"),
			                                Localization.Get("Common_Close"),
			                                DRCommonPopUpFrameBase.EButtonStyle.Blue,
			                                DRCommonPopUpUIBase.EPriorityLevel.Communication,
			                                OnFinishedBonusPopUpClose);
		}
		else
		{
			CreatePurchaseCheckPopUp();
		}
	}

	void SetUpPurchaseMagicStoneData(DRData.DRDataShopProduct shopProductData)
	{
		ShopProductData = shopProductData;
	
		MagicStoneLabel.text    = ShopProductData.Name;

		// A zero or negative amount leaves the count label empty rather than showing 0.
		if(ShopProductData.Item.Amount > 0)
		{
			MagicStoneNumLabel.text = string.Format(Localization.Get("Common_Item_Value"), ShopProductData.Item.Amount.ToString());
		}
		else
		{
			MagicStoneNumLabel.text = string.Empty;
		}

		//ここに通貨をセットしていく
		var temp = GameObject.Find("DRBGCommunicationManager").GetComponent<JALMEVIOPaymentController>().ProductListAndroid;

		// The price text comes from the ProductListAndroid entry on JALMEVIOPaymentController
		// whose productId equals the product's ProductID. With no match, or a null list,
		// ValueLabel keeps whatever text it had before.
		if(temp != null)
		{
			foreach(var pro in temp)
			{
				if(pro.productId == shopProductData.ProductID)
				{
					ValueLabel.text    = pro.price;
				}
			}
		}

		// Bonus設定
		IsActiveBonus        = ShopProductData.Bonus != null && ShopProductData.Bonus.IsActive(DRServerTime.Time) && ShopProductData.Bonus.PurchaseCount > 0;
		// IsActiveBonus above needs a bonus that is active at server time and has a PurchaseCount
		// above zero. IsFinishedBonusTime is reset so a reused row starts unexpired; the CheckTime
		// call inside SetBonusData sets it again at once if the end has passed.
		IsFinishedBonusTime = false;
		SetBonusData();

		// 位置調整
		ItemDataTransform.localPosition  = IsActiveBonus ? BonusItemDataPosition  : NormalItemDataPosition;
		PriceDataTransform.localPosition = IsActiveBonus ? BonusPriceDataPosition : NormalPriceDataPosition;
		ButtonTransform.localPosition    = IsActiveBonus ? BonusButtonPosition    : NormalButtonPosition;
		// The item texture drops 3 units in the bonus layout; z stays at -20 in both layouts.
		ItemTexture.transform.localPosition    = IsActiveBonus ? new Vector3(-227.0f , -3.0f , -20.0f) : new Vector3(-227.0f , 0.0f , -20.0f);

		// テクスチャ設定
		if(!IsActiveBonus)
		{
			// A normal row loads the item's own texture, while a bonus row loads the bonus
			// ImagePath into the same texture instead.
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, ShopProductData.Item, ItemTexture);
		}
		else
		{
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexPathImageIcon,ShopProductData.Bonus.ImagePath.ToString(), ItemTexture);
		}
	}

	void SetBonusData()
	{
		if(!IsActiveBonus)
		{
			BonusDataTransform.gameObject.SetActive(false);
		}
		else
		{
			BonusTextLabel.text = ShopProductData.Bonus.BonusText;
			// Runs once now so the limit label is filled at once. It then repeats every 5 seconds,
			// after a 5 second delay, until OnDisable cancels it.
			CheckTime();
			InvokeRepeating("CheckTime" , 5.0f , 5.0f);
		
			// A non-positive AddAmount leaves the extra stone label empty.
			BonusMagicStoneValueLabel.text = ShopProductData.Bonus.AddAmount > 0 ? 
				Localization.Format("Shop_Bonus_Amount",new object[] { ShopProductData.Bonus.AddAmount.ToString() }) : 
				string.Empty;

			BonusDataTransform.gameObject.SetActive(true);
		}
	}
	void CheckTime()
	{
		if(!IsActiveBonus)
		{
			return;
		}
		
		// Remaining time is rounded up to whole hours: 2.3 hours left shows 3 and 0.2 shows 1.
		// Once the end has passed, for example at -0.5 hours, Ceiling gives 0, so the label shows
		// 0 and the bonus is marked finished.
		TimeSpan diff = ShopProductData.Bonus.DateEnd - DRServerTime.Time;
		double RestHours = diff.TotalHours;
		long temp = (long)System.Math.Ceiling(RestHours);
		if(temp <= 0)
		{
			temp = 0;
			IsFinishedBonusTime = true;
		}

		// The limit text takes the rounded hours and the bonus PurchaseCount.
		BonusLimitLabel.text = Localization.Format("Shop_Bonus_Limit", new object[] { temp.ToString(), ShopProductData.Bonus.PurchaseCount.ToString()} );
	}
	
	void OnFinishedBonusPopUpClose()
	{
		if(PurchaseMagicStoneManager != null)
		{
			PurchaseMagicStoneManager.ReCreateList();
		}
	}
	
	void CreatePurchaseCheckPopUp()
	{
		DRCommonPopUpMessageBox.Settings PurchasePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		// The click handler only records whether Button1 (Yes) was pressed and then closes the
		// popup. The purchase itself starts in the close delegate StartPurchase, which relies on
		// this flag being set first.
		DRCommonPopUpFrameBase.OnClickDelegateType ClickDelegate = (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) => {

					ConfirmOk = buttonType == DRCommonPopUpUIBase.EButtonType.Button1;
					DRPopUpUtility.Close(PurchasePopUpSetting);
		};
	
		// Fills the localized template with the name plus count text and with the price, both read
		// back from the labels set during setup.
		string message         = string.Format(Localization.Get("MagicStoneShop_PopUpMagicStone"), MagicStoneLabel.text + " " + MagicStoneNumLabel.text, ValueLabel.text);
		
		PurchasePopUpSetting.NumberOfButtons   = DRCommonPopUpUIBase.EButtonNumber.Two;
		PurchasePopUpSetting.Message           = message;
		PurchasePopUpSetting.Button1Text       = Localization.Get("MagicStoneShop_PopUpMagicStone_Btn_Yes");
		PurchasePopUpSetting.Button1Style      = DRCommonPopUpFrameBase.EButtonStyle.Green;
		PurchasePopUpSetting.Button2Text       = Localization.Get("MagicStoneShop_PopUpMagicStone_Btn_No");
		PurchasePopUpSetting.Button2Style      = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		// The back key is mapped to Button2, the No choice.
		PurchasePopUpSetting.BackButtonType    = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		PurchasePopUpSetting.OnClickDelegate   = ClickDelegate;
		PurchasePopUpSetting.OnCloseDelegate   = StartPurchase;
		
		PurchasePopUpSetting.PriorityLevel	= DRCommonPopUpUIBase.EPriorityLevel.Communication;
		DRPopUpUtility.Add(PurchasePopUpSetting);
	}

	void StartPurchase()
	{
		// A close without a Yes does nothing.
		if(!ConfirmOk)
		{
			return;
		}

		// When ShouldInitRetry is true, no new purchase starts. A retry notice is shown instead,
		// and closing it calls StartPurchaseRetry, which uses InitRetry rather than Init.
		if(!DRPostMagicStonePurchaseNetworkCtrl.ShouldInitRetry())
		{
			DRPostMagicStonePurchaseNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostMagicStonePurchase, false, false) as DRPostMagicStonePurchaseNetworkCtrl;
			
			DRNetworkEventPurchase networkEvent = new DRNetworkEventPurchase();
			networkEvent.OnSuccess     += OnSuccessPurchase;
			networkEvent.OnCancel      += OnCancelPurchase;
			networkEvent.OnDeferred    += OnDeferredPurchase;
			
			// The fatal error close hook is attached only when the owning list is a
			// DRPopUpPurchaseMagicStoneManager.
			DRPopUpPurchaseMagicStoneManager popupPurchase = PurchaseMagicStoneManager as DRPopUpPurchaseMagicStoneManager;
			if(popupPurchase != null)
			{
				networkEvent.OnCloseFatalPopUp += popupPurchase.OnCloseFatalErrorPopUp;
			}

			// The product ID is stored on JALMEVIOPaymentController and the start log is sent
			// before Init hands the product and the event handlers to the network controller.
			GameObject.Find("DRBGCommunicationManager").GetComponent<JALMEVIOPaymentController>().TempProductID = ShopProductData.ProductID;

			GameObject.Find("DRBGCommunicationManager").GetComponent<JALMEVIOPaymentController>().SendPaymentLogStart();
			networkCtrl.Init(ShopProductData, networkEvent);
		}
		else
		{
			CreateRetryPopUp("", Localization.Get("Communication_Purchase_Retry_Message"),
			                 Localization.Get("Common_Ok"), null, StartPurchaseRetry);
		}

		// Cleared on both branches so a later close without a Yes cannot start a purchase.
		ConfirmOk = false;
	}

	void StartPurchaseRetry()
	{
		// Uses the same event wiring as StartPurchase, but resumes through InitRetry with no
		// product data, no TempProductID and no start log.
		DRPostMagicStonePurchaseNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostMagicStonePurchase, false, false) as DRPostMagicStonePurchaseNetworkCtrl;
		
		DRNetworkEventPurchase networkEvent = new DRNetworkEventPurchase();
		networkEvent.OnSuccess     += OnSuccessPurchase;
		networkEvent.OnCancel      += OnCancelPurchase;
		networkEvent.OnDeferred    += OnDeferredPurchase;
		
		DRPopUpPurchaseMagicStoneManager popupPurchase = PurchaseMagicStoneManager as DRPopUpPurchaseMagicStoneManager;
		if(popupPurchase != null)
		{
			networkEvent.OnCloseFatalPopUp += popupPurchase.OnCloseFatalErrorPopUp;
		}
		
		networkCtrl.InitRetry(networkEvent);
	}
	
	void CreateConfirmPopUp(string title, string Message,string Button1Text)
	{
		SuccessPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		SuccessPopUpSetting.NumberOfButtons     = DRCommonPopUpUIBase.EButtonNumber.One;
		SuccessPopUpSetting.Title               = title;
		SuccessPopUpSetting.Message             = Message;
		SuccessPopUpSetting.Button1Text         = Button1Text;
		// The back key acts as the notice's only button.
		SuccessPopUpSetting.BackButtonType      = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		SuccessPopUpSetting.Button1Style        = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		
		SuccessPopUpSetting.PriorityLevel		= DRCommonPopUpUIBase.EPriorityLevel.Communication;
		DRPopUpUtility.Add(SuccessPopUpSetting);
	}

	void CreateRetryPopUp(string title, string Message,string ButtonText,
	                      DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg, DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
	{
		DRCommonPopUpMessageBox.Settings RetryPopUpSetting   = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		RetryPopUpSetting.NumberOfButtons   = DRCommonPopUpUIBase.EButtonNumber.One;
		RetryPopUpSetting.Title             = title;
		RetryPopUpSetting.Message           = Message;
		RetryPopUpSetting.Button1Text       = ButtonText;
		RetryPopUpSetting.Button1Style      = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		RetryPopUpSetting.BackButtonType    = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		// Either delegate may be null; StartPurchase passes no click handler and uses the close
		// handler to continue.
		RetryPopUpSetting.OnClickDelegate   = ClickDelg;
		RetryPopUpSetting.OnCloseDelegate   = CloseDelg;
		
		RetryPopUpSetting.PriorityLevel		= DRCommonPopUpUIBase.EPriorityLevel.Communication;
		DRPopUpUtility.Add(RetryPopUpSetting);
	}
}
