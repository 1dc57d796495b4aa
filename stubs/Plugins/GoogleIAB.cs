// Stands in for Google in-app billing on a device with no store account: the product query fails and purchases fail
// (unpaid), unless a test approves the next purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
	static bool approveNext;

	public static void ApproveNextPurchaseForTest()
	{
		approveNext = true;
	}

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.RaiseInventoryFailed("no store account");
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!approveNext) {
			GoogleIABManager.RaiseFailed("unpaid", 0);
			return;
		}
		approveNext = false;
		GoogleIABManager.RaiseSucceeded(new GooglePurchase(sku, "test"));
	}
}

public class GoogleIABManager : MonoBehaviour
{
	// With no store account there is never an inventory to answer with.
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent { add { } remove { } }
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;

	internal static void RaiseInventoryFailed(string error)
	{
		queryInventoryFailedEvent?.Invoke(error);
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
}
