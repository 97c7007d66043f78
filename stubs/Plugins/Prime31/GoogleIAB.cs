// Stand-in for the Prime31 Google in-app billing plug-in (GoogleIAB, GoogleIABManager, GoogleSkuInfo, GooglePurchase): answers unpaid.
using System;
using System.Collections.Generic;

/// <summary>A product as the store lists it.</summary>
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

/// <summary>A purchase the store holds for the user.</summary>
public class GooglePurchase
{
	public string productId;
}

/// <summary>The store's answers.</summary>
public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> jalmevioQueryInventorySucceededEvent;

	internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		if (jalmevioQueryInventorySucceededEvent != null) {
			jalmevioQueryInventorySucceededEvent(purchases, products);
		}
	}
}

/// <summary>
/// The store. An inventory query succeeds with the listed products and purchases among the asked ids:
/// none of either unless a test fills Products / Purchases.
/// </summary>
public static class GoogleIAB
{
	/// <summary>What the store sells; set only by tests.</summary>
	public static List<GoogleSkuInfo> Products = new List<GoogleSkuInfo>();
	/// <summary>What the user has bought; set only by tests.</summary>
	public static List<GooglePurchase> Purchases = new List<GooglePurchase>();

	public static void queryInventory(string[] skus)
	{
		List<string> asked = new List<string>(skus);
		GoogleIABManager.OnQueryInventorySucceeded(
			Purchases.FindAll(p => asked.Contains(p.productId)),
			Products.FindAll(p => asked.Contains(p.productId)));
	}
}
