using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Store receipt helper.
/// </summary>
public class StoreReceiptHelper : MonoBehaviour
{

	#region Public Events
	/// <summary>
	/// Occurs when a validation result is received for any context.
	/// </summary>
	public event System.Action<StoreReceiptHelper, StoreReceiptContext, StoreController.ValidationResult> ReceiptValidationFinished;

	/// <summary>
	/// Occurs when all delayed validation contexts have been validated.
	/// </summary>
	public event System.Action<StoreReceiptHelper> DelayedReceiptsValidationFinished;
	#endregion


	#region Private Members
	/// <summary>
	/// The PlayerPrefs key that keeps the delayed validation contexts between sessions.
	/// </summary>
	private const string DelayedValidationContextsKey = "StoreDelayedValidationContexts";

	/// <summary>
	/// Maps the validation error codes to controller validation results.
	/// </summary>
	private Dictionary<StoreReceiptValidator.ValidationErrorCode, StoreController.ValidationResult> validationResults;

	/// <summary>
	/// The contexts that will be re-validated later when a connection is available.
	/// </summary>
	private List<StoreReceiptContext> delayedValidationContexts;

	/// <summary>
	/// The current contexts from the delayed validation queue.
	/// Stores the list while validation is in progress.
	/// </summary>
	private Queue<StoreReceiptContext> validationContextQueue;

	/// <summary>
	/// The receipt validator that sends requests to validate contexts.
	/// Used to validate delayed contexts at a later time.
	/// </summary>
	private StoreReceiptValidator validator;
	#endregion


	#region Public Accessors
	/// <summary>
	/// Maps the validation error codes to controller validation results.
	/// </summary>
	/// <value>The validation results.</value>
	private Dictionary<StoreReceiptValidator.ValidationErrorCode, StoreController.ValidationResult> ValidationResults
	{
		get
		{
			// Instantiate validation results, if needed.
			if (validationResults == null)
			{
				validationResults = new Dictionary<StoreReceiptValidator.ValidationErrorCode, StoreController.ValidationResult>();
				
				// Unknown keeps a context in the delayed list for a later retry, and Valid or
				// Invalid removes it. None, ServiceUnavailable and ServerError are therefore
				// retried. The already-processed and restore codes count as Valid, so those
				// contexts are dropped.
				validationResults [StoreReceiptValidator.ValidationErrorCode.None] = StoreController.ValidationResult.Unknown;
				validationResults [StoreReceiptValidator.ValidationErrorCode.ServiceUnavailable] = StoreController.ValidationResult.Unknown;
				validationResults [StoreReceiptValidator.ValidationErrorCode.InvalidJson] = StoreController.ValidationResult.Invalid;
				validationResults [StoreReceiptValidator.ValidationErrorCode.MissingField] = StoreController.ValidationResult.Invalid;
				validationResults [StoreReceiptValidator.ValidationErrorCode.PurchaseAlreadyProcessed] = StoreController.ValidationResult.Valid;
				validationResults [StoreReceiptValidator.ValidationErrorCode.ServerError] = StoreController.ValidationResult.Unknown;
				validationResults [StoreReceiptValidator.ValidationErrorCode.InvalidReceipt] = StoreController.ValidationResult.Invalid;
				validationResults [StoreReceiptValidator.ValidationErrorCode.RestoreMissingPurchase] = StoreController.ValidationResult.Valid;
				validationResults [StoreReceiptValidator.ValidationErrorCode.RestoreAlreadyProcessed] = StoreController.ValidationResult.Valid;
				validationResults [StoreReceiptValidator.ValidationErrorCode.InvalidRequest] = StoreController.ValidationResult.Invalid;
			}
			
			return validationResults;
		}
	}

	/// <summary>
	/// Gets the contexts to validate after the helper was refilled in a previous session.
	/// </summary>
	/// <value>The delayed validation contexts.</value>
	public List<StoreReceiptContext> DelayedValidationContexts
	{
		get
		{
			// The list is loaded lazily from PlayerPrefs on first access. Adds and removes go
			// through this property, so stored contexts are loaded before the list is changed and
			// saved over them.
			return delayedValidationContexts != null ? delayedValidationContexts : 
				(delayedValidationContexts = LoadDelayedValidationContexts());
		}
	}
	#endregion


	#region Private Accessors
	/// <summary>
	/// Gets a value indicating whether this instance is validating a receipt.
	/// </summary>
	/// <value><c>true</c> if this instance is validating; otherwise, <c>false</c>.</value>
	private bool IsValidating
	{
		get { return validator != null; }
	}
	#endregion


	#region Public Methods
	/// <summary>
	/// Gets the failure result for a validation error code.
	/// </summary>
	/// <returns>The validation failure result.</returns>
	/// <param name="errorCode">Error code.</param>
	public StoreController.ValidationResult GetValidationFailureResult(StoreReceiptValidator.ValidationErrorCode errorCode)
	{
		StoreController.ValidationResult result = StoreController.ValidationResult.Unknown;
		// On a miss, TryGetValue writes default(ValidationResult) into result, replacing the value
		// assigned above.
		ValidationResults.TryGetValue(errorCode, out result);
		return result;
	}

	/// <summary>
	/// Adds the delayed validation context, then saves the result.
	/// </summary>
	/// <param name="context">Context.</param>
	public void AddDelayedValidationContext(StoreReceiptContext context)
	{
		if (context == null)
			return;
		Debug.Log(name + ".AddDelayedValidationContext - " + context.StoreSku);
		// Only the in-memory list changes immediately; PlayerPrefs is written after the debounce
		// delay.
		DelayedValidationContexts.Add(context);
		SaveDelayedValidationContexts();
	}
	#endregion

	#region Delayed Contexts
	/// <summary>
	/// Loads the delayed validation contexts to validate.
	/// </summary>
	private List<StoreReceiptContext> LoadDelayedValidationContexts()
	{
		Debug.Log(name + ".LoadDelayedValidationContexts");
		
		string delayedValidationContextsString = PlayerPrefs.GetString(DelayedValidationContextsKey);
		
		// Return their equivalent as a list, if any.
		return GetContextsFromString(delayedValidationContextsString);
		
	}

	/// <summary>
	/// Gets the contexts represented by the string containing a JSON array of objects.
	/// Returns an empty list or each context that could be generated from the data.
	/// </summary>
	/// <returns>The context list.</returns>
	/// <param name="delayedValidationContextsString">Delayed validation contexts in JSON array format.</param>
	private List<StoreReceiptContext> GetContextsFromString(string delayedValidationContextsString)
	{
		List<StoreReceiptContext> contexts = new List<StoreReceiptContext>();
		// PlayerPrefs.GetString returns an empty string when the key is absent, which gives an
		// empty list on first run.
		if (string.IsNullOrEmpty(delayedValidationContextsString))
			return contexts;
		
		// Convert the string to JSON array.
		JSONObject delayedValidationContextJsonArray = new JSONObject(delayedValidationContextsString);
		// A stored value that is not a JSON array gives an empty list, and the next save replaces
		// it.
		if (!delayedValidationContextJsonArray.IsArray)
			return contexts;

		// Convert each entry into a context.
		foreach (JSONObject contextJson in delayedValidationContextJsonArray.list)
		{
			StoreReceiptContext context = GetContext(contextJson);
			// Incomplete entries are skipped. Because a save writes only the in-memory list, they
			// disappear from storage at the next save.
			if (context == null)
				continue;
			
			contexts.Add(context);
		}
		
		return contexts;
	}

	/// <summary>
	/// Gets a store receipt validation context from a JSON reprsentation.
	/// </summary>
	/// <returns>The context.</returns>
	/// <param name="contextJson">Context json.</param>
	private StoreReceiptContext GetContext(JSONObject contextJson)
	{
		// All seven keys must be present, and they must match the names written by
		// GetReceiptValidationContextJson. Renaming a key on one side drops every context saved
		// earlier.
		if (contextJson == null ||
		   contextJson.GetField("storeSku") == null ||
		   contextJson.GetField("orderId") == null ||
		   contextJson.GetField("data") == null ||
		   contextJson.GetField("category") == null ||
		   contextJson.GetField("company") == null ||
		   contextJson.GetField("payload") == null ||
		   contextJson.GetField("signature") == null)
			return null;
		
		string storeSku = contextJson.GetField("storeSku").str;
		string orderId = contextJson.GetField ("orderId").str;
		string data = contextJson.GetField ("data").str;
		// Category and company are stored as enum member names. Enum.Parse throws
		// ArgumentException for a name that no longer exists, so renaming a member affects
		// contexts saved earlier.
		StoreReceiptContext.TransactionCategory category = (StoreReceiptContext.TransactionCategory)System.Enum.Parse (typeof(StoreReceiptContext.TransactionCategory), contextJson.GetField ("category").str);
		StoreReceiptContext.StoreCompany company = (StoreReceiptContext.StoreCompany)System.Enum.Parse (typeof(StoreReceiptContext.StoreCompany), contextJson.GetField ("company").str);
		string developerPayload = contextJson.GetField ("payload").str;
		string signature = contextJson.GetField ("signature").str;

		StoreReceiptContext context = new StoreReceiptContext (storeSku, orderId, data, category, company, developerPayload, signature);

		return context;
	}

	/// <summary>
	/// Saves the state of the delayed validation contexts.
	/// A delay is used to grab all changes within a 0.3 sec period rather
	/// than save multiple times.
	/// </summary>
	private void SaveDelayedValidationContexts()
	{
		// CancelInvoke followed by Invoke restarts the 0.3 s timer, so several adds or removes
		// within that window cause a single PlayerPrefs write. Invoke finds the method by its name
		// string, so renaming HandleSaveDelayedValidationContexts stops the saves without a
		// compile error.
		CancelInvoke("HandleSaveDelayedValidationContexts");
		Invoke("HandleSaveDelayedValidationContexts", 0.3f);
	}

	/// <summary>
	/// Handles the save delayed validation contexts.
	/// </summary>
	public void HandleSaveDelayedValidationContexts()
	{
		Debug.Log(name + ".SaveDelayedValidationContexts");
		PlayerPrefs.SetString(DelayedValidationContextsKey, GetDelayedValidationContextsString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the serialized representation of all delayed validation contexts as an array
	/// of JSON objects.
	/// </summary>
	/// <returns>The delayed validation contexts string.</returns>
	private string GetDelayedValidationContextsString()
	{
		// One JSON object is written per context, in list order. The list never holds null,
		// because AddDelayedValidationContext ignores null.
		JSONObject[] contextJsons = new JSONObject[DelayedValidationContexts.Count];
		for (int i = 0; i < contextJsons.Length; i++)
		{
			StoreReceiptContext context = DelayedValidationContexts[i];
			contextJsons [i] = GetReceiptValidationContextJson(context);
		}
		
		JSONObject contextsJson = new JSONObject(contextJsons);
		return contextsJson.Print();
	}
	#endregion

	#region Context Management
	/// <summary>
	/// Gets the JSON representation for a receipt validation context.
	/// </summary>
	/// <returns>The receipt validation context json.</returns>
	/// <param name="context">Context.</param>
	private JSONObject GetReceiptValidationContextJson(StoreReceiptContext context)
	{
		if (context == null)
			return null;
		
		JSONObject contextJson = new JSONObject();
		contextJson.AddField("storeSku", context.StoreSku);
		contextJson.AddField("orderId", context.OrderId);
		contextJson.AddField("data", context.Data);
		contextJson.AddField("category", context.Category.ToString());
		contextJson.AddField("company", context.Company.ToString());
		contextJson.AddField("payload", context.DeveloperPayload);
		contextJson.AddField("signature", context.Signature);
		return contextJson;
	}

	/// <summary>
	/// Removes the delayed validation context, then saves the result.
	/// </summary>
	/// <param name="context">Context.</param>
	public void RemoveDelayedValidationContext(StoreReceiptContext context)
	{
		// Remove takes out only the first matching entry and does nothing when there is none; the
		// save is scheduled either way.
		DelayedValidationContexts.Remove(context);
		SaveDelayedValidationContexts();
	}
	#endregion

	#region Delayed Validation

	/// <summary>
	/// Refresh the state of the delayed validation contexts,
	/// and resend them for validation.
	/// </summary>
	public void RetryDelayedReceiptsValidation(StoreReceiptValidator validator)
	{
		// Only one retry pass runs at a time. A non-null validator marks a pass in progress, and
		// DidFinishValidatingContexts clears it.
		if (IsValidating)
			return;
		this.validator = validator;
		// The queue is a copy of the list taken now. Contexts removed from the list during the
		// pass stay queued, and contexts added during the pass wait for the next retry.
		validationContextQueue = new Queue<StoreReceiptContext>(DelayedValidationContexts);
		// With an empty list the pass ends here synchronously: the validator is cleared, a save is
		// scheduled and DelayedReceiptsValidationFinished is raised.
		DequeueValidationContextIfNeeded();
	}

	/// <summary>
	/// Dequeues the validation context from the queue, validates it if needed.
	/// </summary>
	private void DequeueValidationContextIfNeeded()
	{
		if (DidFinishValidatingContexts())
			return;
		// Only one context is in flight at a time. The next one is dequeued only from
		// FinishValidation, after the validator has reported a result.
		StoreReceiptContext context = validationContextQueue.Dequeue();
		ValidateContext(context);
	}

	/// <summary>
	/// Determines whether this instance did finish validating contexts.
	/// </summary>
	/// <returns><c>true</c> if this instance did finish validating contexts, <c>false</c> otherwise.</returns>
	private bool DidFinishValidatingContexts()
	{
		// Clearing the validator here is what allows RetryDelayedReceiptsValidation to start a new
		// pass. The save is scheduled even when no context was removed.
		bool finished = !IsValidating || validationContextQueue == null || validationContextQueue.Count <= 0;
		if (finished)
		{
			validator = null;
			SaveDelayedValidationContexts();
			EventUtilities.Notify(DelayedReceiptsValidationFinished, this);
		}
		return finished;
	}

	/// <summary>
	/// Validates the context's data.
	/// </summary>
	/// <param name="context">Context.</param>
	private void ValidateContext(StoreReceiptContext context)
	{
		if (!IsValidating || context == null)
			return;
		Debug.Log(name + ".ValidateContext delayed - " + context.StoreSku);
		// Subscribe before sending the request. SendValidationRequest runs synchronously up to its
		// first yield, so its input-check failure is raised before ValidatePurchaseReceipt
		// returns.
		BeginListeningToValidatorEvents();
		validator.ValidatePurchaseReceipt(context);
	}

	/// <summary>
	/// Listens to the validator's events once. Must be unsubscribed
	/// after validation finishes.
	/// </summary>
	private void BeginListeningToValidatorEvents()
	{
		if (validator == null)
			return;
		validator.ValidationConnectionFailed += DelayedReceiptValidationConnectionFailed;
		validator.ValidationSignatureFailed += DelayedReceiptValidationSignatureFailed;
		validator.ValidationFailed += DelayedReceiptValidationFailed;
		validator.ValidationSucceeded += DelayedReceiptValidationSucceeded;
	}
	
	/// <summary>
	/// Occurs when delayed receipt validation connection failed.
	/// </summary>
	/// <param name="error">Error.</param>
	public void DelayedReceiptValidationConnectionFailed(StoreReceiptContext context, string error)
	{
		Debug.Log(name + ".DelayedReceiptValidationConnectionFailed - " + error);
		// Unsubscribe before FinishValidation, because FinishValidation dequeues the next context
		// and subscribes again. Without this step each handler would be attached twice and fire
		// twice for the next result. The same applies to the other three handlers.
		EndListeningToValidatorEvents();
		// A connection failure maps to Unknown, so the context stays stored for a later retry.
		FinishValidation(context, StoreController.ValidationResult.Unknown);
	}
	
	/// <summary>
	/// Occurs when delayed receipt validation signature failed.
	/// </summary>
	public void DelayedReceiptValidationSignatureFailed(StoreReceiptContext context)
	{
		Debug.Log(name + ".DelayedReceiptValidationSignatureFailed");
		EndListeningToValidatorEvents();
		// A signature mismatch counts as definitive, so the context is removed.
		FinishValidation(context, StoreController.ValidationResult.Invalid);
	}
	
	/// <summary>
	/// Occurs when delayed receipt validation failed.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	public void DelayedReceiptValidationFailed(StoreReceiptContext context, StoreReceiptValidator.ValidationErrorCode errorCode)
	{
		Debug.Log(name + ".DelayedReceiptValidationFailed - " + errorCode);
		EndListeningToValidatorEvents();
		// Server error codes are mapped through ValidationResults, so only some of them keep the
		// context.
		FinishValidation(context, GetValidationFailureResult(errorCode));
	}
	
	/// <summary>
	/// Occurs when delayed receipt validation succeeded.
	/// </summary>
	public void DelayedReceiptValidationSucceeded(StoreReceiptContext context)
	{
		Debug.Log(name + ".DelayedReceiptValidationSucceeded");
		EndListeningToValidatorEvents();
		FinishValidation(context, StoreController.ValidationResult.Valid);

	}
	
	/// <summary>
	/// Allows the validator to send new events in the future.
	/// </summary>
	private void EndListeningToValidatorEvents()
	{
		if (validator == null)
			return;
		
		validator.ValidationConnectionFailed -= DelayedReceiptValidationConnectionFailed;
		validator.ValidationSignatureFailed -= DelayedReceiptValidationSignatureFailed;
		validator.ValidationFailed -= DelayedReceiptValidationFailed;
		validator.ValidationSucceeded -= DelayedReceiptValidationSucceeded;
	}

	/// <summary>
	/// Ends validation for a context, notifies observers,
	/// and validates the next context, if any.
	/// </summary>
	/// <param name="context">Context.</param>
	/// <param name="result">Result.</param>
	private void FinishValidation(StoreReceiptContext context, StoreController.ValidationResult result)
	{
		// Remove before notifying, so listeners of ReceiptValidationFinished see the list without
		// a definitive context. Dequeuing last starts the next request only after the listeners
		// have run.
		RemoveContextIfNeeded(context, result);
		EventUtilities.Notify(ReceiptValidationFinished, this, context, result);
		DequeueValidationContextIfNeeded();
	}

	/// <summary>
	/// Removes the context from the delayed validation queue
	/// if its validation result was definitive.
	/// </summary>
	/// <param name="context">Context.</param>
	/// <param name="result">Result.</param>
	private void RemoveContextIfNeeded(StoreReceiptContext context, StoreController.ValidationResult result)
	{
		// Only Valid or Invalid removes the context. Unknown keeps it stored, so it is sent again
		// on a later retry, possibly in a later session.
		if (result != StoreController.ValidationResult.Unknown)
			RemoveDelayedValidationContext(context);
	}
	#endregion
}
