using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives Google IAB purchases and restores through a queue, with one request in flight at a time:
/// CurrentRequest is non-null exactly while a request is being processed. Receipts the validator
/// cannot reach are kept by the receipt helper and retried after each store initialization.
/// </summary>
public class StoreController : MonoBehaviour {

	public const string PrefabName = "Store Controller";

	private static StoreController sharedController;

	[SerializeField]
	private string googleIABPublicKey;

	[SerializeField]
	private GameObject itemConfigsContainer;

	[SerializeField]
	private List<string> featuredItemsIDs;

	private ChildComponentList<StoreItemConfig> itemConfigs;

	private string[] productIDs;

	private bool isInitialized;

	private Queue<StoreRequest> enqueuedRequests;

	private StoreRequest currentRequest;


	private string purchaseError;

	private bool restoringTransactions;

	private bool isStoreInitialized;

	private bool isInitializingStore;

	[SerializeField]
	private StoreReceiptValidator validator;

	[SerializeField]
	private StoreReceiptHelper receiptHelper;

	private HashSet<int> ignoredReasonCodes;

	private float reinitializationDelayFromInitError = 5.0f;

	private float reinitializationDelay = 2.0f;

	#region Events

	public event System.Action<StoreController> InitializationCompleted;

	public event System.Action<StoreController, string> ErrorRaised;

	public event System.Action<StoreController, StoreItemConfig, ValidationResult> PurchaseCompleted;

	public event System.Action<StoreController, StoreItemConfig, ValidationResult> RestoreCompleted;

	public event System.Action<StoreController> RestoreProcessCompleted;

	public event System.Action<StoreController, StoreItemConfig, ValidationResult> DelayedValidationCompleted;

	public event System.Action<StoreController> DelayedValidationProcessCompleted;

	#endregion

	#region Shared Controller

	/// <summary>
	/// The first access loads the singleton from the prefab named PrefabName.
	/// </summary>
	public static StoreController SharedController {
		get {
			if (!IsSharedControllerCreated) {
				sharedController = SingletonUtility.LoadSingleton<StoreController>(PrefabName);
			}
			return sharedController;
		}
	}

	public static bool IsSharedControllerCreated {
		get {
			return sharedController != null;
		}
	}

	#endregion

	#region Items

	public string GoogleIABPublicKey {
		get { return googleIABPublicKey; }
	}

	public GameObject ItemConfigsContainer {
		get { return itemConfigsContainer; }
	}

	// used to highlight group of items in the store
	public List<string> FeaturedItemsIDs {
		get { return featuredItemsIDs; }
	}

	public ChildComponentList<StoreItemConfig> ItemConfigs {
		// Stays null while no container is assigned, and the load is attempted again on every
		// access until one is.
		get { return itemConfigs ?? (itemConfigs = LoadItemConfigs()); }
	}


	private ChildComponentList<StoreItemConfig> LoadItemConfigs() {
		if (ItemConfigsContainer == null) {
			return null;
		}
		return new ChildComponentList<StoreItemConfig>(ItemConfigsContainer, false);
	}

	public StoreItemConfig GetItemFromID(string id) {
		foreach (StoreItemConfig itemConfig in ItemConfigs) {
			if (itemConfig.Identifier == id) {
				return itemConfig;
			}
		}
		return null;
	}

	public StoreItemConfig GetItemFromArchiveId(string id) {
		foreach (StoreItemConfig info in ItemConfigs) {
			foreach (string archiveId in info.UnlockedCollectionItemIdentifiers) {
				if (archiveId.Equals(id)) {
					return info;
				}
			}
		}
		return null;
	}

	public string[] ProductIDs {
		get {
			// Built once on first access and cached. Null configs become empty strings so indexes
			// stay aligned with ItemConfigs.
			if (productIDs == null) {
				productIDs = new string[ItemConfigs.Count];
				for (int i = 0; i < ItemConfigs.Count; i++) {
					StoreItemConfig info = ItemConfigs[i];
					productIDs[i] = info != null ? info.Identifier : string.Empty;
				}
			}
			return productIDs;
		}
	}

	#endregion

	#region Purchase

	public bool IsInitialized {
		get { return isInitialized; }
	}

	// enqueued purchase requests
	public Queue<StoreRequest> EnqueuedRequests {
		get { return enqueuedRequests ?? (enqueuedRequests = new Queue<StoreRequest>()); }
	}

	// currently processed purchase request
	public StoreRequest CurrentRequest {
		get { return currentRequest; }
	}

	// must be false to process next enqueued request
	public bool PurchaseInProgress {
		get { return CurrentRequest != null; }
	}

	public bool IsStoreInitialized {
		get { return isStoreInitialized; }
	}

	// purchase receipt validator, let's validate now only android purchases through Controller 3 Validation server
	private StoreReceiptValidator Validator {
		get { return validator; }
	}

	private bool ValidationRequired {
		get { return Validator != null; }
	}

	// helps to going through reemitted purchases, e.g. resumed app
	public StoreReceiptHelper ReceiptHelper {
		get { return receiptHelper; }
	}

	// going through enqueued purchases
	public bool DelayedValidationRequired {
		get { return ReceiptHelper != null && ReceiptHelper.DelayedValidationContexts.Count > 0; }
	}

	// purchase errors which should be ignored, e.g. -1002 - item already owned by customer
	public HashSet<int> IgnoredReasonCodes {
		get { return ignoredReasonCodes ?? (ignoredReasonCodes = LoadIgnoredReasonCodes()); }
	}

	private HashSet<int> LoadIgnoredReasonCodes() {
		// specify codes of errors to ignore
		HashSet<int> result = new HashSet<int>();
		result.Add(-1002);
		return result;
	}

	#endregion

	#region Initialization

	// initializes purchase validation and product info, store controller begins initialization
	public void Initialize() {
		// Only the first call does anything. Later recovery goes through the scheduled
		// InitializeStoreProducts calls.
		if (isInitialized) {
			return;
		}
		Debug.Log(name + ".Initialize()");
		// Signature auto-verification is turned off before GoogleIAB.init runs.
		SetupReceiptValidation();
		InitializeStoreProducts();
		isInitialized = true;
	}

	private void InitializeStoreProducts() {
		// Restore and initialization both listen to the queryInventory events, so initialization
		// is skipped while a restore or request is running. Otherwise one inventory result would
		// reach both sets of handlers.
		if (isInitializingStore || PurchaseInProgress || restoringTransactions) {
			return;
		}
		Debug.Log(name + ".InitializeStoreProducts()");
		isInitializingStore = true;
		// Clearing the flag blocks Purchase and RestorePurchases until the inventory query
		// succeeds.
		isStoreInitialized = false;
		InitializeAndroid();
	}

	private void SetStoreInitialized() {
		// Runs once per initialization round. InitializeStoreProducts clears the flag before each
		// new round.
		if (isStoreInitialized) {
			return;
		}
		Debug.Log(name + ": Store Initialization Completed");
		isInitializingStore = false;
		isStoreInitialized = true;
		// Delayed receipts are retried every time the store finishes initializing.
		RetryDelayedReceiptValidation();
		EventUtilities.Notify(InitializationCompleted, this);
	}

	// adds transaction  request, sends only first one
	private void AddRequest(StoreRequest request) {
		if (request == null) {
			return;
		}
		EnqueuedRequests.Enqueue(request);
		DequeueRequestIfNeeded();
	}

	#endregion

	#region Request

	public void SendPurchaseRequest(StoreRequest request) {
		// Only the request that is currently dequeued may be sent. Stale or queued requests are
		// ignored.
		if (request == null || !request.Equals(CurrentRequest)) {
			return;
		}

		StoreItemConfig item = request.RequestedProduct;
		if (item == null) {
			return;
		}

		BeginListeningToGoogleIABPurchaseEvents();
		Debug.Log(name + ".SendPurchaseRequest(), product = " + item.Identifier);
		GoogleIAB.purchaseProduct(item.Identifier, request.DeveloperPayload);
	}

	public void SendRestoreRequest(StoreRequest request) {
		if (request == null || !request.Equals(CurrentRequest)) {
			Debug.Log(name + ".SendRestoreRequest() -> request null");
			return;
		}
		Debug.Log(name + ".SendRestoreRequest(), purchaseData = " + request.PurchaseData);
		// A restore feeds the stored purchase data straight into the awaiting-validation handler,
		// skipping the store purchase dialog.
		GoogleIABPurchaseAwaitingValidation(request.PurchaseData, request.Signature);
	}


	// finish current purchase
	private void EndCurrentRequest() {
		currentRequest = null;
		DequeueRequestIfNeeded();
	}

	// asks for next purchase to process
	private void DequeueRequestIfNeeded() {
		Debug.Log(name + ".DequeuePurchaseIfNeeded");
		// Keeps one request in flight. The next is taken only after EndCurrentRequest clears the
		// current one.
		if (PurchaseInProgress || EnqueuedRequests.Count <= 0) {
			return;
		}

		// currentRequest is set before Send so PurchaseInProgress is already true. Any request
		// added while Send runs is queued, not sent alongside it.
		currentRequest = EnqueuedRequests.Dequeue();
		SendCurrentRequest();
	}

	// sending current to next purchase request
	private void SendCurrentRequest() {
		if (CurrentRequest == null) {
			return;
		}
		Debug.Log(name + ".SendCurrentRequest()");

		// initialization may be usually delayed because of in app purchase -> let's initialize
		CancelInvoke("InitializeStoreProducts");
		// Empty means success. CompletePurchase reads this to decide whether to report completion.
		purchaseError = string.Empty;
		CurrentRequest.Send(this);
	}

	// begin purchase
	public void Purchase(StoreItemConfig info) {
		// Purchases are refused, not queued, until the store has initialized.
		if (info == null || !isStoreInitialized) {
			return;
		}

		Debug.Log(name + ".Purchase(" + info.Description + ")");
		StoreRequest request = new StoreRequest(info, StoreRequest.TransactionCategory.Purchase);
		AddRequest(request);
	}


	// Android in app purchases needs consumption to process another purchase
	private void ConsumeProduct() {
		if (CurrentRequest == null) {
			return;
		}
		Debug.Log(name + ".ConsumeProduct(" + CurrentRequest.RequestedProduct.Identifier + ")");
		StoreItemConfig product = CurrentRequest == null ? null : CurrentRequest.RequestedProduct;
		// Non-consumable products skip consumption and complete directly.
		if (product != null && product.Consumable) {
			BeginListeningToGoogleIABConsumptionEvents();
			GoogleIAB.consumeProduct(product.Identifier);
		} else {
			CompletePurchase();
		}
	}

	private void CompletePurchase() {
		if (CurrentRequest == null) {
			Debug.Log(name + "Completepurchase Failed because CurrentRequest == null");
			return;
		}
		
		Debug.Log(name + "CompletePurchase");
		StoreItemConfig info = CurrentRequest.RequestedProduct;
		// After a failure no completion event fires, because the failing handler already raised
		// ErrorRaised. The request is still ended so the queue moves on.
		if (string.IsNullOrEmpty(purchaseError)) {
			EventUtilities.Notify(GetCurrentRequestCompletionAction(), this, info, CurrentRequest.ValidationResult);

			// initialization may be usually delayed because of in app purchase -> let's initialize
			CancelInvoke("InitializeStoreProducts");
			// Reinitializes after reinitializationDelay seconds (2 by default). CancelInvoke first
			// keeps a single pending call.
			Invoke("InitializeStoreProducts", reinitializationDelay);
		}

		EndCurrentRequest();
	}

	private System.Action<StoreController, StoreItemConfig, ValidationResult> GetCurrentRequestCompletionAction() {
		// Null or Purchase reports as PurchaseCompleted. Every other category, None included,
		// reports as RestoreCompleted.
		return (CurrentRequest == null || CurrentRequest.Category == StoreRequest.TransactionCategory.Purchase) ?
			PurchaseCompleted : RestoreCompleted;
	}

	public void RestorePurchases() {
		// Restores are refused before the store is initialized or while a request is running. They
		// are not queued.
		if (!isStoreInitialized || PurchaseInProgress) {
			return;
		}

		Debug.Log(name + ".RestorePurchases");
		BeginListeningToGoogleIABRestoreEvents();
		// Blocks InitializeStoreProducts until the restore inventory result arrives.
		restoringTransactions = true;
		// This cannot overlap the initialization inventory query, because RestorePurchases
		// requires isStoreInitialized, which is false for the whole of initialization.
		GoogleIAB.queryInventory(ProductIDs);
	}

	#endregion

	#region Receipt Validation

	// setups Google IAB purchase receipt validation
	private void SetupReceiptValidation() {
		GoogleIAB.setAutoVerifySignatures(false);
	}

	private void ValidateReceipt(StoreReceiptContext context) {
		// Without a validator every receipt is taken as Valid and the request is finished at once.
		if (DidAutoValidateReceipt(context)) {
			return;
		}

		BeginListeningToValidatorEvents();
		Validator.ValidatePurchaseReceipt(context);
	}

	private bool DidAutoValidateReceipt(StoreReceiptContext context) {
		bool result = !ValidationRequired;
		if (result) {
			FinishRequest(ValidationResult.Valid);
		}
		return result;
	}

	private void BeginListeningToValidatorEvents() {
		if (Validator == null) {
			return;
		}
		// Handlers are added for each validation, and every result handler removes all four, so
		// repeated validations do not stack subscriptions as long as one result event follows each
		// call.
		Validator.ValidationConnectionFailed += ReceiptValidationConnectionFailed;
		Validator.ValidationSignatureFailed += ReceiptValidationSignatureFailed;
		Validator.ValidationFailed += ReceiptValidationFailed;
		Validator.ValidationSucceeded += ReceiptValidationSucceeded;
	}

	private void EndListeningToValidatorEvents() {
		if (Validator == null) {
			return;
		}
		Validator.ValidationConnectionFailed -= ReceiptValidationConnectionFailed;
		Validator.ValidationSignatureFailed -= ReceiptValidationSignatureFailed;
		Validator.ValidationFailed -= ReceiptValidationFailed;
		Validator.ValidationSucceeded -= ReceiptValidationSucceeded;
	}

	// event received from Receipt validator; finishes purchase
	// if Validator connection failed, we setup delayed validation process and complete purchase
	// all delayed receipts gather into a queue to be validated later
	// can be invoked repeatedly when request finishes, highly wanted behaviour in current solution
	public void ReceiptValidationConnectionFailed(StoreReceiptContext context, string error) {
		Debug.Log(name + ".ReceiptValidationConnectionFailed - " + error);
		EndListeningToValidatorEvents();
		// Unknown sends the receipt context to the helper for delayed validation in FinishRequest.
		FinishRequest(ValidationResult.Unknown);
	}

	private void FinishRequest(ValidationResult result) {
		Debug.Log(name + ".FinishRequest(), validation result = " + result.ToString());
		if (CurrentRequest == null) {
			Debug.Log(name + ".FinishRequest(), currentRequest == null -> return w/o finishing");
			return;
		}

		// event if we need delayed validation we let the store controller finish the current request
		// CurrentRequest object stores Google receipt data which helps to process delayed validation procedures
		DelayValidationIfNeeded(result);
		// The delayed context is built from CurrentRequest before Finish runs, so it is taken
		// while the request still holds its purchase data.
		CurrentRequest.Finish(this, result);
	}

	private StoreReceiptContext GetReceiptValidationContext() {
		if (CurrentRequest == null) {
			return null;
		}

		// store transaction data for further backend validation
		string data = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(CurrentRequest.PurchaseData));
		Debug.Log(name + ".Creating context, store sku = " + CurrentRequest.RequestedProduct.Identifier +
				", orderId = " + CurrentRequest.OrderId +
				", data = " + data +
				", category = " + CurrentRequest.Category +
				", payload = " + CurrentRequest.DeveloperPayload + ", signature = " + CurrentRequest.Signature);

		return new StoreReceiptContext(CurrentRequest.RequestedProduct.Identifier, CurrentRequest.OrderId,
										data, StoreReceiptContext.GetTransactionCategory(CurrentRequest.Category), StoreReceiptContext.StoreCompany.Google,
										CurrentRequest.DeveloperPayload, CurrentRequest.Signature);
	}

	// Finishes purchasing process - validates receipt & consumes it
	public void FinishPurchaseRequest(StoreRequest request) {
		if (request == null || !request.Equals(CurrentRequest)) {
			return;
		}
		request.GooglePurchaseValidated(this);
	}

	// Finishes restoring process -> Consumes product
	public void FinishRestoreRequest(StoreRequest request) {
		if (request == null || !request.Equals(CurrentRequest)) {
			return;
		}
		ConsumeProduct();
	}

	// event received from Receipt validator;
	// finishes purchase
	// setup receipt validation notification about invalid receipt signature
	public void ReceiptValidationSignatureFailed(StoreReceiptContext context) {
		Debug.Log(name + ".ReceiptValidationSignatureFailed");
		EndListeningToValidatorEvents();
		FinishRequest(ValidationResult.Invalid);
	}

	// event received from Controller 3;
	// finishes purchase
	// possible failure codes: 2021 invalid receipt, 2022 invalid signature, 1202 invalid Controller 3 account registration
	public void ReceiptValidationFailed(StoreReceiptContext context, StoreReceiptValidator.ValidationErrorCode errorCode) {
		Debug.Log(name + ".ReceiptValidationFailed - " + errorCode);
		EndListeningToValidatorEvents();
		FinishRequest(GetValidationFailureResult(errorCode));
	}

	private ValidationResult GetValidationFailureResult(StoreReceiptValidator.ValidationErrorCode errorCode) {
		// Without a helper any failure counts as Unknown.
		if (ReceiptHelper == null) {
			return ValidationResult.Unknown;
		}
		return ReceiptHelper.GetValidationFailureResult(errorCode);
	}

	// event received from Receipt validator; finishes purchase validation
	public void ReceiptValidationSucceeded(StoreReceiptContext context) {
		Debug.Log(name + ".ReceiptValidationSucceeded");
		EndListeningToValidatorEvents();
		FinishRequest(ValidationResult.Valid);
	}

	private void DelayValidationIfNeeded(ValidationResult result) {
		// Only Unknown, meaning the validator could not be reached, is kept for a later retry.
		// Valid and Invalid are final.
		if (result != ValidationResult.Unknown) {
			return;
		}
		StoreReceiptContext context = GetReceiptValidationContext();
		if (context == null) {
			return;
		}
		AddDelayedValidationContext(context);
	}

	// collects unknown validations, should be managed differently
	private void AddDelayedValidationContext(StoreReceiptContext context) {
		if (ReceiptHelper == null || context == null) {
			return;
		}
		ReceiptHelper.AddDelayedValidationContext(context);
	}

	private void RetryDelayedReceiptValidation() {
		// A retry needs both a validator and a helper.
		if (!ValidationRequired || ReceiptHelper == null) {
			return;
		}
		BeginListeningToHelperValidationEvents();
		ReceiptHelper.RetryDelayedReceiptsValidation(Validator);
	}

	private void BeginListeningToHelperValidationEvents() {
		if (ReceiptHelper == null) {
			return;
		}
		// These handlers are removed only when the helper reports the whole retry finished. Each
		// earlier call adds another pair.
		ReceiptHelper.ReceiptValidationFinished += HelperReceiptValidationFinished;
		ReceiptHelper.DelayedReceiptsValidationFinished += HelperDelayedReceiptsValidationFinished;
	}

	// helper event received when the helper ends of individual delayed receipt validation
	public void HelperReceiptValidationFinished(StoreReceiptHelper helper, StoreReceiptContext context, ValidationResult result) {
		StoreItemConfig info = GetItemFromID(context.StoreSku);
		// Results for a sku with no matching item config are dropped without an event.
		if (info == null) {
			return;
		}

		EventUtilities.Notify(DelayedValidationCompleted, this, info, result);
	}

	// helper event received when he ended the whole process of delayed receipts validation
	public void HelperDelayedReceiptsValidationFinished(StoreReceiptHelper helper) {
		EndListeningToHelperValidationEvents();
		EventUtilities.Notify(DelayedValidationProcessCompleted, this);
	}

	private void EndListeningToHelperValidationEvents() {
		if (ReceiptHelper == null) {
			return;
		}
		ReceiptHelper.ReceiptValidationFinished -= HelperReceiptValidationFinished;
		ReceiptHelper.DelayedReceiptsValidationFinished -= HelperDelayedReceiptsValidationFinished;
	}

	private void RemoveDelayedValidationContext(StoreReceiptContext context) {
		if (ReceiptHelper == null || context == null) {
			return;
		}
		ReceiptHelper.RemoveDelayedValidationContext(context);
	}

	#endregion

	#region Google store - Support Implementation
	public void InitializeAndroid() {
		BeginListeningToGoogleIABSupportEvents();
		GoogleIAB.init(GoogleIABPublicKey);
	}

	private void BeginListeningToGoogleIABSupportEvents() {
		GoogleIABManager.billingSupportedEvent += GoogleIABSupported;
		GoogleIABManager.billingNotSupportedEvent += GoogleIABNotSupported;
	}

	// event received when IAB plugin confirmed that billing service is supported
	public void GoogleIABSupported() {
		Debug.Log(name + ".GoogleIABSupported()");
		EndListeningToGoogleIABSupportEvents();
		BeginListeningToGoogleIABInventoryEvents();
		GoogleIAB.queryInventory(ProductIDs);
	}

	// event received when IAB plugin confirmed that billing service is not supported
	public void GoogleIABNotSupported(string reason) {
		Debug.Log(name + ".GoogleIABNotSupported(" + reason + ")");
		EndListeningToGoogleIABSupportEvents();
		// The flag is cleared so a later InitializeStoreProducts can run, but nothing here
		// schedules one.
		isInitializingStore = false;
		EventUtilities.Notify(ErrorRaised, this, reason);
	}

	private void EndListeningToGoogleIABSupportEvents() {
		GoogleIABManager.billingSupportedEvent -= GoogleIABSupported;
		GoogleIABManager.billingNotSupportedEvent -= GoogleIABNotSupported;
	}
	#endregion

	#region Google store - Inventory Implementation
	private void BeginListeningToGoogleIABInventoryEvents() {
		GoogleIABManager.queryInventoryFailedEvent += GoogleIABInventoryQueryFailed;
		GoogleIABManager.queryInventorySucceededEvent += GoogleIABInventoryQuerySucceeded;
	}

	private void EndListeningToGoogleIABInventoryEvents() {
		GoogleIABManager.queryInventoryFailedEvent -= GoogleIABInventoryQueryFailed;
		GoogleIABManager.queryInventorySucceededEvent -= GoogleIABInventoryQuerySucceeded;
	}

	// event received when couldn't query product info - reinitializes himself after a few seconds
	public void GoogleIABInventoryQueryFailed(string reason) {
		Debug.Log(name + ".GoogleIABInventoryQueryFailed(" + reason + ")");
		EndListeningToGoogleIABInventoryEvents();
		isInitializingStore = false;

		CancelInvoke("InitializeStoreProducts");
		// Retries after reinitializationDelayFromInitError seconds (5 by default). Any earlier
		// pending retry is cancelled first so only one is scheduled.
		Invoke("InitializeStoreProducts", reinitializationDelayFromInitError);
	}

	// event received when product info is successfully updated
	public void GoogleIABInventoryQuerySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfoList) {
		EndListeningToGoogleIABInventoryEvents();
		SetupProductInfoList(skuInfoList);
	}

	private void DebugLogInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfoList) {
		Debug.Log(name + ".GoogleIABInventoryQuerySucceeded() - purchases = " + purchases.Count + ", skuInfoList = " + skuInfoList.Count);
		foreach (GooglePurchase purchase in purchases) {
			Debug.Log(name + ".GoogleIABInventoryQuerySucceeded() - purchase: " + purchase.productId + ", " + purchase.purchaseState);
		}
	}

	// inits the products details
	private void SetupProductInfoList(List<GoogleSkuInfo> skuInfoList) {
		if (skuInfoList == null) {
			return;
		}

		foreach (GoogleSkuInfo info in skuInfoList) {
			SetupProductInfo(info);
		}
		SetStoreInitialized();
	}

	// inits single product detail, saves it in store item config
	private void SetupProductInfo(GoogleSkuInfo skuInfo) {
		if (skuInfo == null) {
			return;
		}

		// Skus returned by the store with no matching config are ignored.
		StoreItemConfig info = GetItemFromID(skuInfo.productId);
		if (info != null) {
			info.SkuInfo = skuInfo;
		}
	}
	#endregion

	#region Google store - Purchase Implementation
	private void BeginListeningToGoogleIABPurchaseEvents() {
		GoogleIABManager.purchaseFailedEvent += GoogleIABPurchaseFailed;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += GoogleIABPurchaseAwaitingValidation;
		GoogleIABManager.purchaseSucceededEvent += GoogleIABPurchaseSucceeded;
	}

	private void EndListeningToGoogleIABPurchaseEvents() {
		GoogleIABManager.purchaseFailedEvent -= GoogleIABPurchaseFailed;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= GoogleIABPurchaseAwaitingValidation;
		GoogleIABManager.purchaseSucceededEvent -= GoogleIABPurchaseSucceeded;
	}

	// event received when the purchase failed - user cancelled or confirmation failure
	public void GoogleIABPurchaseFailed(string reason, int reasonCode) {
		Debug.Log(name + ".GoogleIABPurchaseFailed(" + reason + ")");

		// An ignored code returns before the purchase listeners are removed, so the current
		// request stays open and waits for a later purchase event.
		if (IgnoredReasonCodes.Contains(reasonCode)) {
			Debug.Log(name + ".GoogleIABPurchaseFailed(" + reason + ") - ignoring");
			return;
		}
		// purchaseError is set before ConsumeProduct so CompletePurchase skips the completion
		// event and GoogleIABConsumptionFailed does not raise a second error for the same request.
		purchaseError = reason + "(" + reasonCode + ")";
		EndListeningToGoogleIABPurchaseEvents();

		// we want to consume product and initialize again for following purchases
		// in case of 'product not available' reason we will get also queryinventory failure, so purchase error must be set to avoid later errors
		ConsumeProduct();
		EventUtilities.Notify(ErrorRaised, this, reason);
	}

	// event received when purchase succeeds but has not been completed
	// we always deal with such test:
	// http://developer.android.com/google/play/billing/api.html
	// "In most cases, these test cases involve a product that you've configured to return an error, such as android.test.item_unavailable. In these cases, the purchase doesn't ever complete, so no purchase token is generated for any of the test cases."
	// http://android-developers.blogspot.cz/2013/05/in-app-billing-on-android-100-testing.html
	public void GoogleIABPurchaseAwaitingValidation(string purchaseData, string signature) {
		// Events with empty data or signature, with no current request, or that the request
		// rejects are dropped without finishing the request.
		if (string.IsNullOrEmpty(purchaseData) || string.IsNullOrEmpty(signature) ||
			CurrentRequest == null || !CurrentRequest.AcceptValidationData(purchaseData, signature)) {
			Debug.Log(name + ".purchaseData null? " + string.IsNullOrEmpty(purchaseData) +
					", signature null? " + string.IsNullOrEmpty(signature) +
					", currentRequest null? " + (CurrentRequest == null));
			return;
		}
		Debug.Log(name + ".GoogleIABPurchaseAwaitingValidation(" + CurrentRequest.RequestedProduct.Identifier + ")");
		StoreReceiptContext context = GetReceiptValidationContext();
		ValidateReceipt(context);
	}

	// event received when purchase succeeds (non-validated result)
	public void GoogleIABPurchaseSucceeded(GooglePurchase purchase) {
		// A success for a different product than the current request is ignored.
		if (purchase == null || CurrentRequest == null || !purchase.productId.Equals(CurrentRequest.RequestedProduct.Identifier)) {
			return;
		}
		Debug.Log(name + ".GoogleIABPurchaseSucceded");
		EndListeningToGoogleIABPurchaseEvents();
		CurrentRequest.GooglePurchaseCompleted(this);
	}
	#endregion

	#region Google store - Consumption Implementation
	public void GoogleConsumeProduct() {
		ConsumeProduct();
	}

	private void BeginListeningToGoogleIABConsumptionEvents() {
		GoogleIABManager.consumePurchaseFailedEvent += GoogleIABConsumptionFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += GoogleIABConsumptionSucceeded;
	}

	private void EndListeningToGoogleIABConsumptionEvents() {
		GoogleIABManager.consumePurchaseFailedEvent -= GoogleIABConsumptionFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= GoogleIABConsumptionSucceeded;
	}

	// event received when the consumption failed - restart the whole store initialization
	public void GoogleIABConsumptionFailed(string reason) {
		Debug.Log(name + ".GoogleIABConsumptionFailed(" + reason + ")");
		EndListeningToGoogleIABConsumptionEvents();
		// Raised only when the purchase itself had no error, so one failure reports once.
		if (string.IsNullOrEmpty(purchaseError)) {
			EventUtilities.Notify(ErrorRaised, this, reason);
		}

		// The purchase is still completed so the queue is not blocked on a failed consumption,
		// then the store is reinitialized.
		CompletePurchase();

		CancelInvoke("InitializeStoreProducts");
		Invoke("InitializeStoreProducts", reinitializationDelay);
	}

	// event received when the consumption succeeds - complete the purchase
	public void GoogleIABConsumptionSucceeded(GooglePurchase purchase) {
		Debug.Log(name + ".GoogleIABConsumptionSucceeded()");
		EndListeningToGoogleIABConsumptionEvents();
		CompletePurchase();
	}
	#endregion

	#region Google store - Restore Implementation
	private void BeginListeningToGoogleIABRestoreEvents() {
		GoogleIABManager.queryInventoryFailedEvent += GoogleIABRestoreInventoryFailed;
		GoogleIABManager.queryInventorySucceededEvent += GoogleIABRestoreInventorySucceeded;
	}

	private void EndListeningToGoogleIABRestoreEvents() {
		GoogleIABManager.queryInventoryFailedEvent -= GoogleIABRestoreInventoryFailed;
		GoogleIABManager.queryInventorySucceededEvent -= GoogleIABRestoreInventorySucceeded;
	}

	// event received if restore process fails, tries to reinit
	public void GoogleIABRestoreInventoryFailed(string error) {
		Debug.Log(name + ".GoogleIABRestoreInventoryFailed(" + error + ")");
		EndListeningToGoogleIABRestoreEvents();
		purchaseError = error;
		restoringTransactions = false;
		EventUtilities.Notify(ErrorRaised, this, error);

		// tries to restore again, we need to reinitialize, because the consumePurchase has failed
		CancelInvoke("InitializeStoreProducts");
		Invoke("InitializeStoreProducts", reinitializationDelay);
	}

	// event received when restore process proceeds
	public void GoogleIABRestoreInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfoList) {
		Debug.Log(name + ".GoogleIABRestoreInventorySucceeded()");
		EndListeningToGoogleIABRestoreEvents();

		foreach (GooglePurchase purchase in purchases) {
			// Refunded purchases are not restored.
			if (purchase.purchaseState.Equals(GooglePurchase.GooglePurchaseState.Refunded)) {
				Debug.Log(name + "." + purchase.packageName + " was refunded -> no restore for it");
				continue;
			}

			StoreItemConfig info = GetItemFromID(purchase.productId);
			// Each owned purchase becomes its own Restore request, queued behind any requests
			// already waiting.
			StoreRequest request = new StoreRequest(info, StoreRequest.TransactionCategory.Restore);
			bool validated = request.AcceptValidationData(purchase.originalJson, purchase.signature);
			Debug.Log(name + ".restore product = " + info.name + ", validation accepted = " + validated);
			AddRequest(request);
		}

		// The flag is cleared and RestoreProcessCompleted raised once the restore requests are
		// queued, not once they finish. Each request still reports through RestoreCompleted.
		restoringTransactions = false;
		EventUtilities.Notify(RestoreProcessCompleted, this);
	}
	#endregion

	#region Enumerations

	/// <summary>
	/// None is the default. Unknown means the validator was unreachable and the receipt waits for a
	/// retry.
	/// </summary>
	public enum ValidationResult {
		None,
		Valid,
		Unknown,
		Invalid
	}

	#endregion
}
