// Stand-in for the Google Play billing plug-in: no store is reached, nothing is owned and every purchase fails as unpaid, unless a test's own call to letNextPurchaseSucceed says otherwise for one purchase.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	private static string _paidProductId;

	public static void enableLogging(bool shouldEnable)
	{
	}

	public static void init(string publicKey)
	{
		GoogleIABManager.billingSupported();
	}

	/// <summary>
	/// Answers with no purchases and one entry per asked product, priced at nothing.
	/// </summary>
	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			products.Add(new GoogleSkuInfo(sku, sku, string.Empty));
		}
		GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(), products);
	}

	public static void purchaseProduct(string sku)
	{
		if (_paidProductId != null && _paidProductId == sku)
		{
			_paidProductId = null;
			GoogleIABManager.purchaseSucceeded(new GooglePurchase(sku));
			return;
		}
		Debug.Log("GoogleIAB stand-in: purchase of " + sku + " not paid");
		GoogleIABManager.purchaseFailed("Purchase not paid");
	}

	/// <summary>
	/// For tests only: the next purchase of this product is answered as paid.
	/// </summary>
	public static void letNextPurchaseSucceed(string sku)
	{
		_paidProductId = sku;
	}
}
