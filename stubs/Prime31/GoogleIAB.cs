// Stand-in for the Prime31 Google in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo), not the real library. Google's billing service cannot be reached here, so this one
// keeps everything in the running process: init answers billing supported; queryInventory answers a
// GoogleSkuInfo for each asked sku (its productId only: no prices, currencies or titles are known)
// with the purchases held so far; purchaseProduct answers unpaid (purchaseFailedEvent) and holds
// nothing. Only a test may switch it to paid with GoogleIAB.TestSetPaid(true); then a purchase is held
// and answered with purchaseCompleteAwaitingVerificationEvent (purchase JSON, signature) and
// purchaseSucceededEvent, and consumeProduct gives a held purchase back. The signature is a hash of
// the purchase JSON, not a Google signature. Every event is raised at once, inside the call that
// causes it, on the caller's thread; callers subscribe before they call.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class GoogleIAB
{
	#region Stand-in state

	/// <summary>
	/// The reason code of an unpaid purchase; any code but -1002, which the store ignores.
	/// </summary>
	private const int UnpaidReasonCode = 1;

	private const int AlreadyOwnedReasonCode = 7;

	private const string PackageName = "standin.googleiab";

	private static bool paid;

	private static bool autoVerifySignatures = true;

	private static readonly List<GooglePurchase> heldPurchases = new List<GooglePurchase>();

	#endregion

	#region Plug-in calls

	public static void init(string publicKey)
	{
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
		// Kept only: the stand-in signs nothing that could be verified.
		autoVerifySignatures = shouldVerify;
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();

		if (skus != null)
		{
			foreach (string sku in skus)
			{
				if (string.IsNullOrEmpty(sku))
				{
					continue;
				}

				skuInfos.Add(new GoogleSkuInfo { productId = sku });
			}
		}

		List<GooglePurchase> purchases;

		lock (heldPurchases)
		{
			purchases = new List<GooglePurchase>(heldPurchases);
		}

		GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (string.IsNullOrEmpty(sku))
		{
			GoogleIABManager.RaisePurchaseFailed("Billing stand-in: no product was named", UnpaidReasonCode);
			return;
		}

		if (!paid)
		{
			GoogleIABManager.RaisePurchaseFailed("Billing stand-in: purchase of " + sku + " not paid (no payment can be made here)", UnpaidReasonCode);
			return;
		}

		GooglePurchase purchase;

		lock (heldPurchases)
		{
			if (FindHeldPurchase(sku) != null)
			{
				purchase = null;
			}
			else
			{
				purchase = CreatePurchase(sku, developerPayload);
				heldPurchases.Add(purchase);
			}
		}

		if (purchase == null)
		{
			GoogleIABManager.RaisePurchaseFailed("Billing stand-in: " + sku + " is already owned", AlreadyOwnedReasonCode);
			return;
		}

		GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
		GoogleIABManager.RaisePurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;

		lock (heldPurchases)
		{
			purchase = FindHeldPurchase(sku);

			if (purchase != null)
			{
				heldPurchases.Remove(purchase);
			}
		}

		if (purchase == null)
		{
			GoogleIABManager.RaiseConsumePurchaseFailed("Billing stand-in: " + sku + " is not owned, nothing to consume");
			return;
		}

		GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
	}

	#endregion

	#region Test-only switch

	/// <summary>
	/// For tests only: true lets purchases go through as paid, false (the start) answers them unpaid.
	/// No start, setting or example calls it.
	/// </summary>
	public static void TestSetPaid(bool isPaid)
	{
		paid = isPaid;
	}

	#endregion

	#region Purchases

	private static GooglePurchase FindHeldPurchase(string sku)
	{
		foreach (GooglePurchase purchase in heldPurchases)
		{
			if (purchase.productId == sku)
			{
				return purchase;
			}
		}

		return null;
	}

	private static GooglePurchase CreatePurchase(string sku, string developerPayload)
	{
		JObject json = new JObject();
		json["orderId"] = "STANDIN." + Guid.NewGuid().ToString("N");
		json["packageName"] = PackageName;
		json["productId"] = sku;
		json["purchaseTime"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		json["purchaseState"] = (int)GooglePurchase.GooglePurchaseState.Purchased;
		json["developerPayload"] = developerPayload ?? string.Empty;
		json["purchaseToken"] = "standin-token-" + Guid.NewGuid().ToString("N");

		string originalJson = json.ToString(Formatting.None);

		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		purchase.packageName = PackageName;
		purchase.purchaseState = GooglePurchase.GooglePurchaseState.Purchased;
		purchase.originalJson = originalJson;
		purchase.signature = SignatureOf(originalJson);

		return purchase;
	}

	private static string SignatureOf(string originalJson)
	{
		using (SHA256 sha = SHA256.Create())
		{
			return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(originalJson)));
		}
	}

	#endregion
}

public static class GoogleIABManager
{
	#region Events

	public static event Action billingSupportedEvent;

	public static event Action<string> billingNotSupportedEvent;

	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

	public static event Action<string> queryInventoryFailedEvent;

	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;

	public static event Action<GooglePurchase> purchaseSucceededEvent;

	public static event Action<string, int> purchaseFailedEvent;

	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

	public static event Action<string> consumePurchaseFailedEvent;

	#endregion

	#region Raising (used by GoogleIAB only)

	internal static void RaiseBillingSupported()
	{
		EventUtilities.Notify(billingSupportedEvent);
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfos)
	{
		EventUtilities.Notify(queryInventorySucceededEvent, purchases, skuInfos);
	}

	internal static void RaisePurchaseCompleteAwaitingVerification(string purchaseData, string signature)
	{
		EventUtilities.Notify(purchaseCompleteAwaitingVerificationEvent, purchaseData, signature);
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
	{
		EventUtilities.Notify(purchaseSucceededEvent, purchase);
	}

	internal static void RaisePurchaseFailed(string error, int reasonCode)
	{
		EventUtilities.Notify(purchaseFailedEvent, error, reasonCode);
	}

	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		EventUtilities.Notify(consumePurchaseSucceededEvent, purchase);
	}

	internal static void RaiseConsumePurchaseFailed(string error)
	{
		EventUtilities.Notify(consumePurchaseFailedEvent, error);
	}

	#endregion
}

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased = 0,
		Refunded = 2
	}

	public string packageName;

	public string productId;

	public GooglePurchaseState purchaseState;

	public string originalJson;

	public string signature;
}

public class GoogleSkuInfo
{
	public string productId;

	public string title;

	public string price;

	public long priceAmountMicros;

	public string priceCurrencyCode;
}
