using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Snapshot of one store transaction handed to the receipt validator. For Google, Data holds the
/// Base64 purchase data built by StoreController.
/// </summary>
public class StoreReceiptContext {

	private static Dictionary<StoreRequest.TransactionCategory, TransactionCategory> categories;

	public StoreReceiptContext(string storeSku, string orderId, string data, TransactionCategory category, StoreCompany company,
							   string developerPayload = null, string signature = null) {
		this.StoreSku = storeSku;
		this.OrderId = orderId;
		this.Data = data;
		this.Category = category;
		this.Company = company;
		this.DeveloperPayload = developerPayload;
		this.Signature = signature;
	}

	public string StoreSku { get; set; }

	// retrieved directly from Store transaction - works as transaction size
	public string OrderId { get; set; }

	// Encoded receipt in case of android - sku name, developer payload, original json, and signatures in array of strings
	// Encoded receipt in case of iTunes - receipt
	public string Data { get; set; }

	public TransactionCategory Category { get; set; }

	public StoreCompany Company { get; set; }

	// developer payload - android IAB plugin internal data
	public string DeveloperPayload { get; set; }

	public string Signature { get; set; }

	private static Dictionary<StoreRequest.TransactionCategory, TransactionCategory> Categories {
		get {
			if (categories == null) {
				categories = new Dictionary<StoreRequest.TransactionCategory, TransactionCategory>();
				categories[StoreRequest.TransactionCategory.None] = TransactionCategory.None;
				categories[StoreRequest.TransactionCategory.Purchase] = TransactionCategory.Purchase;
				categories[StoreRequest.TransactionCategory.Restore] = TransactionCategory.Restore;
			}
			return categories;
		}
	}

	public static TransactionCategory GetTransactionCategory(StoreRequest.TransactionCategory transaction) {
		// None is answered directly. Any value missing from the map also yields None, because
		// TryGetValue sets its out value to the default when the key is absent.
		if (transaction == StoreRequest.TransactionCategory.None) {
			return TransactionCategory.None;
		}
		TransactionCategory result = TransactionCategory.None;
		Categories.TryGetValue(transaction, out result);
		return result;
	}

	#region Enumerations

	public enum StoreCompany {
		None,
		Apple,
		Google
	}

	// for receipt validator
	public enum TransactionCategory {
		None,
		Purchase,
		Restore
	}

	#endregion
}
