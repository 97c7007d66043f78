// Stand-in for the Prime31 Google in-app billing plug-in (GoogleIAB, GoogleIABManager, GoogleSkuInfo, GooglePurchase): lists what it is asked about, answers unpaid.
using System;
using System.Collections.Generic;

/// <summary>A product as the store lists it.</summary>
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

/// <summary>A purchase the store holds for the user: its data and the store's signature of that data.</summary>
public class GooglePurchase
{
	public string productId;
	public string originalJson;
	public string signature;
}

/// <summary>The store's answers.</summary>
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> jalmevioQueryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void OnBillingSupported()
	{
		if (billingSupportedEvent != null) {
			billingSupportedEvent();
		}
	}

	internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		if (jalmevioQueryInventorySucceededEvent != null) {
			jalmevioQueryInventorySucceededEvent(purchases, products);
		}
	}

	internal static void OnPurchase(GooglePurchase purchase, string sku)
	{
		if (purchase != null && purchaseSucceededEvent != null) {
			purchaseSucceededEvent(purchase);
		} else if (purchase == null && purchaseFailedEvent != null) {
			purchaseFailedEvent("unpaid: " + sku);
		}
	}
}

/// <summary>
/// The store of the device: billing is supported, and an inventory query lists every asked product (with no
/// price: the stand-in has no price list). Listing is not payment: the user has bought nothing, and a purchase
/// fails unpaid, unless a test fills Purchases.
/// </summary>
public static class GoogleIAB
{
	/// <summary>What the user has bought; set only by tests.</summary>
	public static List<GooglePurchase> Purchases = new List<GooglePurchase>();

	public static void init()
	{
		GoogleIABManager.OnBillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		List<string> asked = new List<string>(skus);
		GoogleIABManager.OnQueryInventorySucceeded(
			Purchases.FindAll(p => asked.Contains(p.productId)),
			asked.ConvertAll(sku => new GoogleSkuInfo { productId = sku, price = string.Empty }));
	}

	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.OnPurchase(Purchases.Find(p => p.productId == sku), sku);
	}
}
