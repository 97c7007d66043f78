/*
 * Init and InitRetry both go through Setup. Init buys the given shop product, while InitRetry
 * resumes an unfinished purchase: from the end step when isEndPurchase holds, otherwise through
 * SpecificRetry. Setup routes the receipt controller's events and the payment base's events to
 * handlers here. A confirmed receipt updates the player record, the present count and the set
 * bonuses, then raises success. Cancel and deferred close the popup and stop communication, and
 * errors go to OnFailed.
 */
using UnityEngine;

/// <summary>
/// Foreground magic stone purchase from the shop list: begins the purchase, asks the store, and
/// reports the receipt; a purchase left unfinished is retried before any new one.
/// </summary>
public class DRPostMagicStonePurchaseNetworkCtrl : PaymentController
{

	/// <summary>
	/// An earlier purchase is still unfinished, so it must be retried first.
	/// </summary>
	public static bool ShouldInitRetry()
	{
		// Either a saved PlayerPrefs key or a leftover end-of-purchase step counts as an
		// unfinished purchase.
		return PlayerPrefs.HasKey(SPECIFIC_RETRY_KEY) || EndPurchaseRemains();
	}

	public void Init(DRData.DRDataShopProduct product, DRNetworkEventPurchase networkEvent)
	{
		Setup(networkEvent);

		// The product list holds only the one product being bought.
		SetProduct(new System.Collections.Generic.List<string>() { product.ProductID });
		// InitAPI runs before Purchase here and before either retry path in InitRetry.
		InitAPI();
		Purchase((int)product.ID, product.ProductID);
	}

	public void InitRetry(DRNetworkEventPurchase networkEvent)
	{
		Setup(networkEvent);

		InitAPI();
		if (isEndPurchase())
		{
			RetryFromPurchase();
		}
		else
		{
			SpecificRetry();
		}
	}

	void Setup(DRNetworkEventPurchase networkEvent)
	{
		EventData = networkEvent;
		Init(false);
		// The receipt controller is added to this same GameObject, and its completion and failure
		// are routed back to this class.
		postReceiptController = gameObject.AddComponent<PostReceiptController>();
		postReceiptController._OnPaymentNotifyComplete += PaymentNotifyComplete;
		postReceiptController._OnPaymentNotifyFailed += PaymentNotifyFailed;
		_OnNetworkError += NetworkError;
		_OnPurchaseCancel += PurchaseCancel;
		_OnPaymentNotifiyComplete += NotifyComplete;
	}

	void PaymentNotifyComplete(string users, string[] user_presents, string[] user_shop_item_set_bonuses)
	{
		DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(users);
		// The present count grows by the number of new presents, so 3 presents add 3.
		DRTemporaryGameData.Network.PresentCount += user_presents.Length;
		for (int i = 0; i < user_shop_item_set_bonuses.Length; i++)
		{
			DRData.DRDataManager.Instance.EconomyManager.ReplaceData("user_shop_item_set_bonuses", user_shop_item_set_bonuses[i]);
		}
		// Currency parameters are reset only after all set bonuses have been replaced.
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// json is set to the receipt reply before OnSuccess, just as PaymentNotifyFailed does
		// before OnFailed.
		json = postReceiptController.json;
		SuccessEvent += CallSuccess;
		OnSuccess(true, false, false);
	}

	void CallSuccess()
	{
		DRNetworkEventPurchase eventData = EventData as DRNetworkEventPurchase;
		if (eventData.OnSuccess != null)
		{
			eventData.OnSuccess();
		}
	}

	void PaymentNotifyFailed()
	{
		json = postReceiptController.json;
		OnFailed();
	}

	void NetworkError(string message)
	{
		OnFailed();
	}

	void PurchaseCancel(string message)
	{
		DRNetworkEventPurchase eventData = EventData as DRNetworkEventPurchase;
		ClosePopup();
		if (eventData.OnCancel != null)
		{
			eventData.OnCancel();
		}
		// Communication is stopped after the cancel callback has run.
		DRCommunicationManager.StopCommunication(this);
	}

	void NotifyComplete(PaymentStatus status)
	{
		DRNetworkEventPurchase eventData = EventData as DRNetworkEventPurchase;
		switch (status)
		{
			case PaymentStatus.payment_cancel:
				// A cancel status takes the same path as a store cancel, with an empty message.
				PurchaseCancel(string.Empty);
				break;
			case PaymentStatus.payment_deferred:
				ClosePopup();
				if (eventData.OnDeferred != null)
				{
					eventData.OnDeferred();
				}
				DRCommunicationManager.StopCommunication(this);
				break;
			case PaymentStatus.payment_error:
				OnFailed();
				break;
			// Any other status is ignored here.
			default:
				break;
		}
	}
}
