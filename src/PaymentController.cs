using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Result of reporting a store purchase to the game server.
/// </summary>
public enum PaymentStatus
{
	payment_error,
	payment_cancel,
	payment_deferred
}

/// <summary>
/// The game's magic stone purchase over the store (Google in-app billing): opens a transaction on
/// the game server, asks the store to buy the product, and sends the store's receipt to the server
/// through PostReceiptController. Nothing is granted unless the store reports the purchase.
/// </summary>
public class PaymentController : NetworkBase
{
	// ----------------------------------------
	// PlayerPrefs keys

	/// <summary>
	/// "transactionID,productID" of a purchase begun on the server that the store has not answered
	/// yet.
	/// </summary>
	protected const string SPECIFIC_RETRY_KEY = "drif_payment_specific_retry";
	/// <summary>
	/// Transaction id of a purchase the store reported whose receipt has not reached the server.
	/// </summary>
	const string END_PURCHASE_KEY = "drif_payment_end_purchase";
	const string ERROR_STATUS_KEY = "drif_payment_error_status";

	// ----------------------------------------
	// static

	/// <summary>
	/// True once the store has answered that billing can be used on this device.
	/// </summary>
	public static bool isJALMEVIOBillingNotSupportedEvent = false;

	// ----------------------------------------
	// events

	public delegate void OnInitializeEvent();
	public delegate void OnMessageEvent(string message);
	public delegate void OnPurchaseCompleteEvent();
	public delegate void OnPaymentNotifiyCompleteEvent(PaymentStatus status);
	public delegate void OnCompleteQueryInvenoryEvent(string status, int purchasesCount);

	public event OnInitializeEvent _OnInitializeSuccess;
	public event OnInitializeEvent _OnInitializeFailed;
	public event OnMessageEvent _OnNetworkError;
	public event OnMessageEvent _OnPurchaseCancel;
	public event OnPurchaseCompleteEvent _OnPurchaseComplete;
	public event OnPaymentNotifiyCompleteEvent _OnPaymentNotifiyComplete;
	public event OnCompleteQueryInvenoryEvent _OnCompleteQueryInvenory;

	// ----------------------------------------
	// fields

	public PostReceiptController postReceiptController;

	protected bool isBackgroundQueryInventory = false;

	List<string> ProductIDs = new List<string>();

	WWW www;
	int AskingTransactionID;
	string AskingProductID;

	// ----------------------------------------
	// static methods (support mail)

	public static string GetCryptedTransactionID()
	{
		return Encode(PlayerPrefs.GetString(SPECIFIC_RETRY_KEY) + ";" + PlayerPrefs.GetString(END_PURCHASE_KEY));
	}

	public static string GetRecentReceipt()
	{
		return PlayerPrefs.GetString(PostReceiptController.PlayerPrefsKeys.RECENT_RECEIPT_ID);
	}

	public static string GetCryptedErrorStatus()
	{
		return Encode(PlayerPrefs.GetString(ERROR_STATUS_KEY));
	}

	static string Encode(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	// ----------------------------------------
	// public methods

	/// <summary>
	/// A background controller goes on to query the inventory once the store is connected.
	/// </summary>
	public void Init(bool isBackground)
	{
		connectionErrorMessage = string.Empty;
		isBackgroundQueryInventory = isBackground;
	}

	/// <summary>
	/// Connects to the store, which answers whether billing is supported on this device.
	/// </summary>
	public void InitAPI()
	{
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIAB.init();
	}

	public void SetProduct(List<string> productIDs)
	{
		ProductIDs = new List<string>(productIDs);
	}

	/// <summary>
	/// A purchase the store reported is still waiting for its receipt to reach the server.
	/// </summary>
	public bool isEndPurchase()
	{
		return EndPurchaseRemains();
	}

	protected static bool EndPurchaseRemains()
	{
		if (!PlayerPrefs.HasKey(END_PURCHASE_KEY))
		{
			return false;
		}
		int transactionID;
		int.TryParse(PlayerPrefs.GetString(END_PURCHASE_KEY), out transactionID);
		var ids = PostReceiptController.ToListInt(PlayerPrefs.GetString(PostReceiptController.PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST));
		if (ids.Contains(transactionID))
		{
			return true;
		}
		// The receipt was accepted meanwhile.
		PlayerPrefs.DeleteKey(END_PURCHASE_KEY);
		return false;
	}

	/// <summary>
	/// Sends the receipt of the purchase the store reported again.
	/// </summary>
	public void RetryFromPurchase()
	{
		if (!isEndPurchase())
		{
			NotifyPaymentStatus(PaymentStatus.payment_error);
			return;
		}
		string id = PlayerPrefs.GetString(END_PURCHASE_KEY);
		PostReceiptController.Recepit rec = new PostReceiptController.Recepit();
		rec.transaction_id = int.Parse(id);
		rec.android_product_id = PlayerPrefs.GetString(PostReceiptController.PlayerPrefsKeys.ANDROID_PRODUCT_ID + id);
		rec.android_purchase_data = PlayerPrefs.GetString(PostReceiptController.PlayerPrefsKeys.ANDROID_PURCHASE_DATA + id);
		rec.android_data_signature = PlayerPrefs.GetString(PostReceiptController.PlayerPrefsKeys.ANDROID_DATA_SIGNATURE + id);
		postReceiptController.PostRecipt(rec);
	}

	/// <summary>
	/// A purchase was begun on the server but the store never answered for it.
	/// </summary>
	public bool ShoudSpecificRetry()
	{
		return PlayerPrefs.HasKey(SPECIFIC_RETRY_KEY);
	}

	/// <summary>
	/// Asks the store again about the purchase begun but not answered.
	/// </summary>
	public void SpecificRetry()
	{
		string[] values = PlayerPrefs.GetString(SPECIFIC_RETRY_KEY).Split(',');
		if (values.Length < 2)
		{
			PlayerPrefs.DeleteKey(SPECIFIC_RETRY_KEY);
			NotifyPaymentStatus(PaymentStatus.payment_error);
			return;
		}
		AskingTransactionID = int.Parse(values[0]);
		AskingProductID = values[1];
		GoogleIABManager.jalmevioQueryInventorySucceededEvent += OnQueryInventoryForRetry;
		GoogleIAB.queryInventory(new string[] { AskingProductID });
	}

	/// <summary>
	/// Begins a purchase on the game server, then asks the store to buy the product.
	/// </summary>
	public void Purchase(int id, string productID)
	{
		StartCoroutine(PurchaseIE(id, productID));
	}

	/// <summary>
	/// Ends what is left of store transactions: stops listening to the store.
	/// </summary>
	public void FinishPendingTransactions()
	{
		GoogleIABManager.jalmevioQueryInventorySucceededEvent -= OnQueryInventoryForResume;
	}

	public virtual void OnApplicationPause(bool state)
	{
	}

	// ----------------------------------------
	// protected methods

	/// <summary>
	/// After a resume or launch, asks the store which purchases it still holds.
	/// </summary>
	protected void _OnResumeOrOnApplicationlunchFinish(string message)
	{
		GoogleIABManager.jalmevioQueryInventorySucceededEvent += OnQueryInventoryForResume;
		GoogleIAB.queryInventory(ProductIDs.ToArray());
	}

	// ----------------------------------------
	// private methods

	void OnBillingSupported()
	{
		StopListeningToInit();
		isJALMEVIOBillingNotSupportedEvent = true;
		if (_OnInitializeSuccess != null)
		{
			_OnInitializeSuccess();
		}
	}

	void OnBillingNotSupported(string error)
	{
		StopListeningToInit();
		isJALMEVIOBillingNotSupportedEvent = false;
		connectionErrorMessage = error;
		if (_OnInitializeFailed != null)
		{
			_OnInitializeFailed();
		}
	}

	void StopListeningToInit()
	{
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
	}

	void OnQueryInventoryForResume(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		GoogleIABManager.jalmevioQueryInventorySucceededEvent -= OnQueryInventoryForResume;
		if (_OnCompleteQueryInvenory != null)
		{
			_OnCompleteQueryInvenory("success", purchases.Count);
		}
		// Purchases the store holds are reported through the receipts kept for them.
		if (purchases.Count > 0 && postReceiptController != null)
		{
			postReceiptController.RequestRemainRecepit();
		}
	}

	IEnumerator PurchaseIE(int id, string productID)
	{
		var template = new WWWTemplete.MagicStonePaymentBegin();
		www = template.GetWWW(id);
		yield return www;

		connectionErrorMessage = www.error;
		if (!string.IsNullOrEmpty(connectionErrorMessage))
		{
			NetworkError(connectionErrorMessage);
			yield break;
		}

		json = template.DeserializeJSON(www);
		if (json == null || !json.isOk<WebApi.PostMagicStonePaymentBegin>())
		{
			NetworkError("payment begin failed");
			yield break;
		}

		int transactionID = ((WebApi.PostMagicStonePaymentBegin)json).transaction_id;
		PlayerPrefs.SetString(SPECIFIC_RETRY_KEY, transactionID + "," + productID);
		PlayerPrefs.Save();

		AskingTransactionID = transactionID;
		AskingProductID = productID;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIAB.purchaseProduct(productID);
	}

	void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		StopListeningToPurchase();
		StoreAnswered(purchase, string.Empty);
	}

	/// <summary>
	/// The purchase failed or was cancelled in the store.
	/// </summary>
	void OnPurchaseFailed(string error)
	{
		StopListeningToPurchase();
		StoreAnswered(null, error);
	}

	void StopListeningToPurchase()
	{
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	void OnQueryInventoryForRetry(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		GoogleIABManager.jalmevioQueryInventorySucceededEvent -= OnQueryInventoryForRetry;
		StoreAnswered(purchases.Find(p => p.productId == AskingProductID), "cancel");
	}

	void StoreAnswered(GooglePurchase purchase, string error)
	{
		PlayerPrefs.DeleteKey(SPECIFIC_RETRY_KEY);
		if (purchase == null)
		{
			// The store reports no purchase: nothing is granted.
			if (_OnPurchaseCancel != null)
			{
				_OnPurchaseCancel(error);
			}
			return;
		}

		PostReceiptController.Recepit rec = new PostReceiptController.Recepit();
		rec.transaction_id = AskingTransactionID;
		rec.android_product_id = purchase.productId;
		rec.android_purchase_data = purchase.originalJson;
		rec.android_data_signature = purchase.signature;
		postReceiptController.SaveRecepit(rec);
		PlayerPrefs.SetString(END_PURCHASE_KEY, AskingTransactionID.ToString());
		PlayerPrefs.Save();

		if (_OnPurchaseComplete != null)
		{
			_OnPurchaseComplete();
		}
		postReceiptController.PostRecipt(rec);
	}

	void NetworkError(string message)
	{
		PlayerPrefs.SetString(ERROR_STATUS_KEY, message);
		if (_OnNetworkError != null)
		{
			_OnNetworkError(message);
		}
	}

	void NotifyPaymentStatus(PaymentStatus status)
	{
		PlayerPrefs.SetString(ERROR_STATUS_KEY, status.ToString());
		if (_OnPaymentNotifiyComplete != null)
		{
			_OnPaymentNotifiyComplete(status);
		}
	}
}
