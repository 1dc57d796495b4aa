// Stands in for Google in-app billing: answers unpaid (purchases fail) unless a test approves the next one.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
	static readonly List<GooglePurchase> purchases = new List<GooglePurchase>();
	static bool approveNext;

	public static void ApproveNextPurchaseForTest()
	{
		approveNext = true;
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> info = new List<GoogleSkuInfo>();
		foreach (string s in skus)
			info.Add(new GoogleSkuInfo(s, "$0.99"));
		GoogleIABManager.RaiseInventory(new List<GooglePurchase>(purchases), info);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!approveNext) {
			GoogleIABManager.RaiseFailed("unpaid", 0);
			return;
		}
		approveNext = false;
		GooglePurchase p = new GooglePurchase(sku, "token-" + (purchases.Count + 1));
		purchases.Add(p);
		GoogleIABManager.RaiseSucceeded(p);
	}
}

public class GoogleIABManager : MonoBehaviour
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent { add { } remove { } }
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;

	internal static void RaiseInventory(List<GooglePurchase> p, List<GoogleSkuInfo> s)
	{
		queryInventorySucceededEvent?.Invoke(p, s);
	}

	internal static void RaiseSucceeded(GooglePurchase p)
	{
		purchaseSucceededEvent?.Invoke(p);
	}

	internal static void RaiseFailed(string error, int code)
	{
		purchaseFailedEvent?.Invoke(error, code);
	}
}

public class GooglePurchase
{
	public string productId { get; }
	public string purchaseToken { get; }

	public GooglePurchase(string productId, string purchaseToken)
	{
		this.productId = productId;
		this.purchaseToken = purchaseToken;
	}
}

public class GoogleSkuInfo
{
	public string productId { get; }
	public string price { get; }

	public GoogleSkuInfo(string productId, string price)
	{
		this.productId = productId;
		this.price = price;
	}
}
