using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreRequest
{
	#region Constructor
	/// <summary>
	/// Initializes a new instance of the <see cref="StoreRequest"/> class.
	/// </summary>
	/// <param name="requestedProduct">Requested product.</param>
	/// <param name="category">Category.</param>
	public StoreRequest(StoreItemConfig requestedProduct, TransactionCategory category)
	{
		this.requestedProduct = requestedProduct;
		this.category = category;
	}
	#endregion

	#region Getters / Setters

	/// <summary>
	/// Gets the requested product.
	/// </summary>
	/// <value>The requested product.</value>
	public StoreItemConfig RequestedProduct { get { return requestedProduct; } }
	
	/// <summary>
	/// Gets the category.
	/// </summary>
	/// <value>The category.</value>
	public TransactionCategory Category { get { return category; } }

	/// <summary>
	/// Maps the types of transactions to send handlers.
	/// </summary>
	/// <value>The send handlers.</value>
	private Dictionary<TransactionCategory, Action<StoreController>> SendHandlers
	{
		get {
			if (sendHandlers == null)
			{
				sendHandlers = new Dictionary<TransactionCategory, Action<StoreController>>();
				sendHandlers[TransactionCategory.Purchase] = SendPurchase;
				sendHandlers[TransactionCategory.Restore] = SendRestore;
			}
			return sendHandlers;
		}
	}
	
	/// <summary>
	/// Maps the types of transactions to finish handlers.
	/// </summary>
	/// <value>The finish handlers.</value>
	private Dictionary<TransactionCategory, Action<StoreController>> FinishHandlers
	{
		get
		{
			if (finishHandlers == null)
			{
				finishHandlers = new Dictionary<TransactionCategory, Action<StoreController>>();
				finishHandlers[TransactionCategory.Purchase] = FinishPurchase;
				finishHandlers[TransactionCategory.Restore] = FinishRestore;
			}
			return finishHandlers;
		}
	}
	
	/// <summary>
	/// Gets the validation result.
	/// </summary>
	/// <value>The validation result.</value>
	public StoreController.ValidationResult ValidationResult
	{
		get { return validationResult; }
	}
	#endregion

	#region Google Validation

	/// <summary>
	/// Call when Google completes the purchase, must consume Android product after
	/// local/remote validation.
	/// </summary>
	public void GooglePurchaseCompleted(StoreController StoreController)
	{
		isPurchaseCompleted = true;
		ConsumeProductIfNeeded(StoreController);
	}
	
	/// <summary>
	/// Call after local/remote validation finished, must consume Android product after
	/// Google completes the purchase.
	/// </summary>
	public void GooglePurchaseValidated(StoreController StoreController)
	{
		isPurchaseValidated = true;
		ConsumeProductIfNeeded(StoreController);
	}

	/// <summary>
	/// Consumes the expendable product after both Google completes the purchase
	/// and the local/remote validation has finished.
	/// </summary>
	private void ConsumeProductIfNeeded(StoreController StoreController)
	{
		// Consumption needs both flags, and they may be set in either order. The flags are never
		// cleared, so any later call to either method consumes again.
		if (isPurchaseCompleted && isPurchaseValidated)
			StoreController.GoogleConsumeProduct();
	}
	#endregion

	#region Load Data
	/// <summary>
	/// Gets the receipt of the purchase or restore transaction.
	/// </summary>
	/// <value>The purchase data.</value>
	public string PurchaseData
	{
		get { return purchaseData; }
	}
	/// <summary>
	/// Gets the order ID from the purchase data.
	/// </summary>
	/// <value>The order identifier.</value>
	public string OrderId
	{
		get
		{
			// Only a non-null result is cached, so a missing orderId is parsed again from the
			// purchase data on each access.
			return orderId ?? (orderId = LoadOrderId());
		}
	}
	
	/// <summary>
	/// Gets the order ID from the purchase data.
	/// Not iOS compatible, can overwrite the value set by the store.
	/// </summary>
	/// <returns>The order identifier.</returns>
	private string LoadOrderId()
	{
		JSONObject purchaseJson; JSONObject orderIdJson;
		if ((purchaseJson = LoadPurchaseDataJson()) == null ||
		   (orderIdJson = purchaseJson.GetField("orderId")) == null)
			return null;
		return orderIdJson.str;
	}
	
	/// <summary>
	/// Gets the purchase data converted into a JSON object.
	/// </summary>
	/// <returns>The purchase data json.</returns>
	private JSONObject LoadPurchaseDataJson()
	{
		// The purchase data is parsed again on every call.
		return string.IsNullOrEmpty(PurchaseData) ? null : new JSONObject(PurchaseData);
	}
	
	/// <summary>
	/// Gets the developer payload.
	/// </summary>
	/// <value>The developer payload.</value>
	public string DeveloperPayload
	{
		get
		{
			// For a purchase, the GUID is created on first access and reused afterwards. A null
			// restore payload is looked up again on each access.
			return developerPayload ?? (developerPayload = GetDeveloperPayload());
		}
	}
	
	/// <summary>
	/// Gets the developer payload with which the send transaction was called.
	/// Not iOS compatible, can overwrite the value set by the store.
	/// </summary>
	/// <returns>The developer payload.</returns>
	private string GetDeveloperPayload()
	{
		if (Category.Equals(TransactionCategory.Purchase))
			return Guid.NewGuid().ToString();
		else if (Category.Equals(TransactionCategory.Restore))
			return LoadDeveloperPayload();
		// A None category has no payload.
		return null;
	}
	
	/// <summary>
	/// Gets the developer payload from the purchase data.
	/// </summary>
	/// <returns>The developer payload.</returns>
	private string LoadDeveloperPayload()
	{
		JSONObject purchaseJson; JSONObject payloadJson;
		if ((purchaseJson = LoadPurchaseDataJson()) == null ||
		   (payloadJson = purchaseJson.GetField("developerPayload")) == null)
			return null;
		return payloadJson.str;
	}
	
	/// <summary>
	/// Gets the signature of the puchase or restore transaction.
	/// </summary>
	/// <value>The signature.</value>
	public string Signature
	{
		get { return signature; }
	}
	#endregion

	#region Send
	/// <summary>
	/// Send a purchase or restore transaction through the store controller.
	/// </summary>
	/// <param name="coordinator">Coordinator.</param>
	public void Send(StoreController coordinator)
	{
		if (coordinator == null)
			return;
		Action<StoreController> handler;
		// A category without a handler, such as None, does nothing.
		if (SendHandlers.TryGetValue(Category, out handler))
			handler(coordinator);
	}
	
	/// <summary>
	/// Send the specified purchase request.
	/// </summary>
	/// <param name="coordinator">Coordinator.</param>
	private void SendPurchase(StoreController coordinator)
	{
		Debug.Log("StoreRequest.SendPurchase()");
		coordinator.SendPurchaseRequest(this);
	}
	
	/// <summary>
	/// Sends the specified restore request.
	/// </summary>
	/// <param name="coordinator">Coordinator.</param>
	private void SendRestore(StoreController coordinator)
	{
		Debug.Log("StoreRequest.SendRestore()");
		coordinator.SendRestoreRequest(this);
	}
	#endregion

	#region Receipt Health
	/// <summary>
	/// Determines whether the purchase data and signature should be
	/// used to overwrite the pending purchase data and signature.
	/// </summary>
	/// <returns><c>true</c> if accept validation data the specified purchaseData signature; otherwise, <c>false</c>.</returns>
	/// <param name="purchaseData">The receipt of the purchase or restore transaction.</param>
	/// <param name="signature">The signature of the purchase or restore transaction.</param>
	public bool AcceptValidationData(string purchaseData, string signature)
	{
		// Only overwrite purchase data and/or signature
		// if validation receives a non-empty replacement.
		bool dataAccepted = (string.IsNullOrEmpty(PurchaseData) || PurchaseData.Equals(purchaseData)) &&
			!string.IsNullOrEmpty(purchaseData) &&
			(string.IsNullOrEmpty(Signature) || Signature.Equals(signature)) &&
			!string.IsNullOrEmpty(signature);

		Debug.Log ("StoreRequest.PurchaseData null? " + string.IsNullOrEmpty(PurchaseData) + ", purchaseData null? " + string.IsNullOrEmpty(purchaseData) + 
		           ", , Signature null? " + string.IsNullOrEmpty(Signature) + ",  , signature null? " + string.IsNullOrEmpty(signature) );
		Debug.Log ("StoreRequest.purchaseData = " + purchaseData + ", validation accepted? " + dataAccepted.ToString() );
		// Data is accepted only when both incoming values are non-empty and each one either fills
		// an empty slot or equals the stored value. For example, stored data "A" with incoming "A"
		// and a first signature "s" is accepted, but incoming "B" is rejected along with its
		// signature.
		if (dataAccepted)
		{
			this.purchaseData = purchaseData;
			// The order ID is cleared so that it is re-read from the accepted data. The developer
			// payload is not cleared.
			orderId = null;
			this.signature = signature;
		}
		
		return dataAccepted;
	}
	#endregion

	#region Finish
	/// <summary>
	/// Resets the state, saves the new validation result, and notifies the controller of the end of the transaction.
	/// </summary>
	/// <param name="controller">Controller.</param>
	/// <param name="validationResult">Validation result.</param>
	public void Finish(StoreController controller, StoreController.ValidationResult validationResult)
	{
		// The result is stored before the handler runs, so the controller can read
		// ValidationResult inside its finish method. It is stored even when no handler matches.
		this.validationResult = validationResult;
		Action<StoreController> handler;
		if (FinishHandlers.TryGetValue(Category, out handler))
			handler(controller);
	}

	/// <summary>
	/// Finish the specified purchase request.
	/// </summary>
	/// <param name="coordinator">Coordinator.</param>
	private void FinishPurchase(StoreController coordinator)
	{
		Debug.Log("StoreRequest.FinishPurchase()");
		coordinator.FinishPurchaseRequest(this);
	}

	/// <summary>
	/// Finishs the restore.
	/// </summary>
	/// <param name="coordinator">Coordinator.</param>
	private void FinishRestore(StoreController coordinator)
	{
		Debug.Log("StoreRequest.FinishRestore()");
		coordinator.FinishRestoreRequest(this);
	}
	#endregion

	#region Private Members
	/// <summary>
	/// The requested product.
	/// </summary>
	private StoreItemConfig requestedProduct;
	
	/// <summary>
	/// The category of transaction.
	/// </summary>
	private TransactionCategory category;
	
	/// <summary>
	/// Maps the types of transactions to send handlers.
	/// </summary>
	private Dictionary<TransactionCategory, Action<StoreController>> sendHandlers;
	
	/// <summary>
	/// Maps the types of transactions to finish handlers.
	/// </summary>
	private Dictionary<TransactionCategory, Action<StoreController>> finishHandlers;
	
	/// <summary>
	/// The result of the validation.
	/// </summary>
	private StoreController.ValidationResult validationResult;
	
	/// <summary>
	/// Determines whether Google has completed its portion of the purchase.
	/// </summary>
	private bool isPurchaseCompleted;
	
	/// <summary>
	/// Determines whether this instance is purchase validated.
	/// </summary>
	private bool isPurchaseValidated;
	
	/// <summary>
	/// The receipt of the purchase or restore transaction.
	/// </summary>
	private string purchaseData;

	/// <summary>
	/// The order identifier from the purchase data.
	/// </summary>
	private string orderId;
	
	/// <summary>
	/// The developer payload.
	/// </summary>
	private string developerPayload;
	
	/// <summary>
	/// The signature of the purchase or restore transaction.
	/// </summary>
	private string signature;
	#endregion


	#region Subheadings
	/// <summary>
	/// A purchaase or restore transaction category.
	/// </summary>
	public enum TransactionCategory
	{
		None,
		Purchase,
		Restore
	}
	#endregion
}
