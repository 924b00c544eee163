using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Store receipt validator.
/// </summary>
public class StoreReceiptValidator : MonoBehaviour
{


	#region Public Events
	/// <summary>
	/// Occurs when validation connection failed.
	/// </summary>
	public event System.Action<StoreReceiptContext, string> ValidationConnectionFailed;

	/// <summary>
	/// Occurs when validation signature failed.
	/// </summary>
	public event System.Action<StoreReceiptContext> ValidationSignatureFailed;

	/// <summary>
	/// Occurs when validation failed.
	/// </summary>
	public event System.Action<StoreReceiptContext, ValidationErrorCode> ValidationFailed;

	/// <summary>
	/// Occurs when validation succeeded.
	/// </summary>
	public event System.Action<StoreReceiptContext> ValidationSucceeded;
	#endregion


	#region Subheadings
	/// <summary>
	/// The digest header key.
	/// </summary>
	public const string DigestHeaderKey = "X-DIGEST";
	
	/// <summary>
	/// The salt header key.
	/// </summary>
	public const string SaltHeaderKey = "X-SALT";

	/// <summary>
	/// Validation error types
	/// </summary>
	public enum ValidationErrorCode
	{
		/// <summary>
		/// These numbers are the server's error_code values, cast directly in
		/// GetValidationErrorCode, so renumbering changes how they are read.
		/// </summary>
		None = 0,
		ServiceUnavailable = 1,
		InvalidJson = 2,
		MissingField = 3,
		PurchaseAlreadyProcessed = 4,
		ServerError = 5,
		InvalidReceipt = 6,
		RestoreMissingPurchase = 7,
		RestoreAlreadyProcessed = 8,
		InvalidRequest = 9
	};
	#endregion

	#region Variables
	/// <summary>
	/// The name of the bundle to check for ownership during validation.
	/// </summary>
	[SerializeField]
	private string packageName;

	/// <summary>
	/// Secret key for creating digest
	/// </summary>
	[SerializeField]
	private string secret;
	
	/// <summary>
	/// Length of salt (for creating digest)
	/// </summary>
	[SerializeField]
	private int saltLength;

	/// <summary>
	/// The base URL used to access the Sandbox Server.
	/// </summary>
	[SerializeField]
	private string sandboxServerBaseUrl;
	
	/// <summary>
	/// The base URL used to access the Production Server.
	/// </summary>
	[SerializeField]
	private string productionServerBaseUrl;
	
	/// <summary>
	/// Apple's company ID according to the Server.
	/// </summary>
	[SerializeField]
	private string appleCompanyId;

	/// <summary>
	/// Google's company ID according to the Server.
	/// </summary>
	[SerializeField]
	private string googleCompanyId;

	/// <summary>
	/// The URL format used to perform a purchase validation.
	/// </summary>
	[SerializeField]
	private string purchaseValidationUrlFormat;
	#endregion

	#region Variables: Restore
	/// <summary>
	/// The URL format used to perform a restore validation.
	/// </summary>
	[SerializeField]
	private string restoreValidationUrlFormat;
	#endregion

	#region Private Members

	/// <summary>
	/// Maps the types of transactions to types of validation service endpoints.
	/// </summary>
	private Dictionary<StoreReceiptContext.TransactionCategory, string> validationUrlFormats;

	/// <summary>
	/// Maps known stores to company IDs according to the validation server.
	/// </summary>
	private Dictionary<StoreReceiptContext.StoreCompany, string> companyIds;

	/// <summary>
	/// Timeout duration for validation requests.
	/// </summary>
	private float timeoutDuration = 30f;
	#endregion


	#region Public Accessors

	/// <summary>
	/// Gets the name of the bundle to check for ownership during validation.
	/// </summary>
	/// <value>The name of the package.</value>
	public string PackageName { get { return packageName; } }
	
	/// <summary>
	/// Gets the secret key for creating digest.
	/// </summary>
	/// <value>The secret.</value>
	public string Secret { get { return secret; } }
	
	/// <summary>
	/// Gets the length of salt (for creating digest).
	/// </summary>
	/// <value>The length of the salt.</value>
	public int SaltLength { get { return saltLength; } }
	
	/// <summary>
	/// Gets the base URL used to access the Production Server.
	/// </summary>
	/// <value>The server base URL.</value>
	public string ServerBaseUrl { 
		get { 
			return productionServerBaseUrl;
		} 
	}

	/// <summary>
	/// Gets Apple's company ID according to the Server.
	/// </summary>
	/// <value>The apple company identifier.</value>
	public string AppleCompanyId { get { return appleCompanyId; } }
	
	/// <summary>
	/// Gets Google's company ID according to the Server.
	/// </summary>
	/// <value>The google company identifier.</value>
	public string GoogleCompanyId { get { return googleCompanyId; } }
	
	/// <summary>
	/// Gets the URL format used to perform a purchase validation.
	/// </summary>
	/// <value>The purchase validation URL.</value>
	public string PurchaseValidationUrlFormat { get { return purchaseValidationUrlFormat; } }

	/// <summary>
	/// Gets the URL format used to perform a restore validation.
	/// </summary>
	/// <value>The restore validation URL.</value>
	public string RestoreValidationUrlFormat { get { return restoreValidationUrlFormat; } }
	#endregion

	#region Private Accessors

	/// <summary>
	/// Maps the types of transactions to types of validation service endpoints.
	/// </summary>
	/// <value>The validation URL formats.</value>
	private Dictionary<StoreReceiptContext.TransactionCategory, string> ValidationUrlFormats
	{
		// Both maps are built from the serialized fields on first use, so later changes to those
		// fields are not picked up.
		get { return validationUrlFormats != null ? validationUrlFormats : (validationUrlFormats = LoadValidationUrlFormats()); }
	}

	/// <summary>
	/// Sets each URL format per transaction category.
	/// </summary>
	/// <returns>The validation URL formats.</returns>
	private Dictionary<StoreReceiptContext.TransactionCategory, string> LoadValidationUrlFormats()
	{
		Dictionary<StoreReceiptContext.TransactionCategory, string> urlFormats = new Dictionary<StoreReceiptContext.TransactionCategory, string>();
		urlFormats[StoreReceiptContext.TransactionCategory.Purchase] = PurchaseValidationUrlFormat;
		urlFormats[StoreReceiptContext.TransactionCategory.Restore] = RestoreValidationUrlFormat;
		return urlFormats;
	}

	/// <summary>
	/// Maps known stores to company IDs according to the validation server.
	/// </summary>
	/// <value>The company identifiers.</value>
	private Dictionary<StoreReceiptContext.StoreCompany, string> CompanyIds
	{
		get { return companyIds != null ? companyIds : (companyIds = LoadCompanyIds()); }
	}

	/// <summary>
	/// Sets each company ID according to the store and the validation server.
	/// </summary>
	/// <returns>The company identifiers.</returns>
	private Dictionary<StoreReceiptContext.StoreCompany, string> LoadCompanyIds()
	{
		Dictionary<StoreReceiptContext.StoreCompany, string> ids = new Dictionary<StoreReceiptContext.StoreCompany, string>();
		ids[StoreReceiptContext.StoreCompany.Apple] = AppleCompanyId;
		ids[StoreReceiptContext.StoreCompany.Google] = GoogleCompanyId;
		return ids;
	}
	#endregion

	#region Validation
	/// <summary>
	/// Sends a validation request with the data from a context.
	/// </summary>
	/// <param name="context">Context.</param>
	public void ValidatePurchaseReceipt(StoreReceiptContext context)
	{
		// An invalid context returns without raising any event.
		if (!IsContextValid(context))
			return;
		string message = GetValidationRequestMessage(context);
		string salt = GetSalt();
		string digest = GetDigest(message, salt);
		StartCoroutine(SendValidationRequest(context, message, salt, digest));
	}

	/// <summary>
	/// Determines whether this instance is a valid context.
	/// </summary>
	/// <returns><c>true</c> if this instance is a valid context; otherwise, <c>false</c>.</returns>
	/// <param name="context">Context.</param>
	private bool IsContextValid(StoreReceiptContext context)
	{
		// Payload and signature may be empty; the None category and the None company are not
		// accepted.
		return context != null &&
			!string.IsNullOrEmpty(context.StoreSku) &&
			!string.IsNullOrEmpty(context.OrderId) &&
			!string.IsNullOrEmpty(context.Data) &&
			context.Category != StoreReceiptContext.TransactionCategory.None &&
			context.Company != StoreReceiptContext.StoreCompany.None;
	}

	/// <summary>
	/// Gets the validation request message.
	/// </summary>
	/// <returns>The validation request message.</returns>
	/// <param name="context">Context.</param>
	private string GetValidationRequestMessage(StoreReceiptContext context)
	{
		JSONObject requestBodyParams = new JSONObject ();
		requestBodyParams.AddField ("packageName", PackageName);
		requestBodyParams.AddField ("storeSku", context.StoreSku);
		// The SKU is sent under both "storeSku" and "sku".
		requestBodyParams.AddField ("sku", context.StoreSku);
		requestBodyParams.AddField ("orderId", context.OrderId);
		
		DateTime dateTime = DateTime.UtcNow;
		requestBodyParams.AddField ("request_ts", dateTime.ToString("MM/dd/yyyy"));
		requestBodyParams.AddField ("data", context.Data);
		// Payload and signature are sent only when non-empty, so they are absent from the signed
		// message otherwise.
		if (!string.IsNullOrEmpty (context.DeveloperPayload)) {
			requestBodyParams.AddField ("payload", context.DeveloperPayload);
		}			
		if (!string.IsNullOrEmpty (context.Signature)) {
			requestBodyParams.AddField ("signature", context.Signature);
		}
		
		Debug.Log (".Validation Message = " + requestBodyParams.Print ());
		// The digest is computed over exactly this printed string, and these same bytes are sent
		// as the body. Any reformatting between signing and sending breaks the digest match.
		return requestBodyParams.Print ();
	}

	/// <summary>
	/// Generates a random string, builds a string of the desired length
	/// from the random strings.
	/// </summary>
	/// <returns>The salt.</returns>
	private string GetSalt()
	{
		string salt = string.Empty;
		// Each Guid.ToString() adds 36 characters. For example, a SaltLength of 50 takes two GUIDs
		// (72 characters) and keeps the first 50. A SaltLength of 0 gives an empty salt, which
		// SendValidationRequest rejects.
		while (salt.Length < SaltLength)
			salt += Guid.NewGuid().ToString();
		return salt.Substring (0, SaltLength);
	}

	/// <summary>
	/// Gets the digest.
	/// </summary>
	/// <returns>The digest.</returns>
	/// <param name="message">Message.</param>
	/// <param name="salt">Salt.</param>
	private string GetDigest(string message, string salt)
	{
		HMACSHA256 hmacsha256 = new HMACSHA256(GetBytes(Secret));
		// The HMAC key is the secret, and the hashed text is salt + "$" + message + "$" + secret
		// in UTF-8. The server must build its digest the same way. The 32-byte HMAC-SHA256 result
		// becomes a 44-character Base64 string.
		byte[] hashBytes = hmacsha256.ComputeHash(GetBytes(salt + "$" + message + "$" + Secret));
		return Convert.ToBase64String(hashBytes);
	}

	/// <summary>
	/// Get bytes representation of a string.
	/// </summary>
	/// <returns>The bytes.</returns>
	/// <param name="str">String.</param>
	private byte[] GetBytes(string str)
	{
		return Encoding.UTF8.GetBytes (str);
	}

	/// <summary>
	/// Get string representation from bytes.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="bytes">Bytes.</param>
	private string GetString(byte[] bytes)
	{
		return Encoding.UTF8.GetString (bytes);
	}
	#endregion

	#region Connection
	/// <summary>
	/// Gets the duration of time allotted before a response is received.
	/// </summary>
	/// <value>The duration of the timeout.</value>
	public float TimeoutDuration { get { return timeoutDuration; } }

	/// <summary>
	/// Sends a validation request to the server, handles when the response is received.
	/// </summary>
	/// <returns>The validation request.</returns>
	/// <param name="context">Context.</param>
	private IEnumerator SendValidationRequest(StoreReceiptContext context, string message, string salt, string digest)
	{
		// This branch runs before the first yield, so the event is raised before
		// ValidatePurchaseReceipt returns.
		if (!IsContextValid(context) || string.IsNullOrEmpty(message) || string.IsNullOrEmpty(salt) || string.IsNullOrEmpty(digest))
		{
			EventUtilities.Notify(ValidationConnectionFailed, context, "404 Not Found (Invalid)");
			yield break;
		}
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers ["Content-Type"] = "application/json";
		// The salt travels Base64-encoded in X-SALT, while the digest uses the raw salt text. The
		// response salt header is decoded the same way before it is checked.
		headers [SaltHeaderKey] = Convert.ToBase64String (GetBytes (salt));
		headers [DigestHeaderKey] = digest;
		
		Debug.Log ("M2 [StoreReceiptValidator] SendValidationRequest() - " + GetServerUrl (context) + ", salt = " + headers [SaltHeaderKey] + ", digest = " + headers [DigestHeaderKey] );	
		WWW validationResponse = new WWW (GetServerUrl (context), GetBytes (message), headers);

		// Unscaled time keeps the 30 s timeout running while Time.timeScale is 0.
		float timeoutTimestap = Time.unscaledTime + TimeoutDuration;
		while(validationResponse != null && ! validationResponse.isDone)
		{
			if (Time.unscaledTime >= timeoutTimestap)
			{
				validationResponse.Dispose();
				EventUtilities.Notify(ValidationConnectionFailed, context, "404 Not Found (Timeout)");
				yield break;
			}
			
			// Yielding 0 waits one frame between completion checks.
			yield return 0;
		}
		
		if (validationResponse == null)
		{
			EventUtilities.Notify(ValidationConnectionFailed, context, "404 Not Found (Null)");
			yield break;
		}

		string responseHeadersString = string.Empty;
		if (validationResponse.error == null) {
			responseHeadersString += validationResponse.text;
		}
		// The response headers are read here only for logging.
		foreach (string headerKey in validationResponse.responseHeaders.Keys)
		{
			responseHeadersString += ", " + headerKey + " = " + validationResponse.responseHeaders[headerKey] + ", ";
		}

		Debug.Log (".validationResponse.error = " + validationResponse.error + ", validationResponse.text = " + validationResponse.text + ", validationResponse.headers = " + responseHeadersString);

		HandleValidationResponse (validationResponse, context, salt);
	}

	/// <summary>
	/// Gets the server URL for the transaction type and store.
	/// </summary>
	/// <returns>The server URL.</returns>
	/// <param name="context">Context.</param>
	private string GetServerUrl(StoreReceiptContext context)
	{
		string validationUrlFormat;
		// An unmapped category or company gives an empty URL.
		if (!ValidationUrlFormats.TryGetValue(context.Category, out validationUrlFormat))
			return string.Empty;
		
		string companyId;
		if (!CompanyIds.TryGetValue (context.Company, out companyId))
			return string.Empty;
		
		// The format receives the base URL as {0} and the company ID as {1}. For example,
		// "{0}/v/{1}" with base "b" and ID "7" gives "b/v/7".
		return string.Format (validationUrlFormat, ServerBaseUrl, companyId);
	}

	/// <summary>
	/// Handles the validation response, notifies the caller in case of error or success.
	/// </summary>
	/// <param name="validationResponse">Validation response.</param>
	/// <param name="context">Context.</param>
	/// <param name="salt">Salt.</param>
	private void HandleValidationResponse(WWW validationResponse, StoreReceiptContext context, string salt)
	{
		// The connection error is checked first, then the signature, and the body is parsed only
		// after both pass. Each path raises exactly one event.
		if (CommunicationErrorWasRaised(validationResponse, context) || SignatureErrorWasRaised(validationResponse, context))
			return;			
		JSONObject validationJsonObject = new JSONObject (validationResponse.text);
		HandleValidationResponse(validationJsonObject, context);
	}
	
	/// <summary>
	/// Determines whether a communication error was raised.
	/// </summary>
	/// <returns><c>true</c> if a communication error was raised; otherwise, <c>false</c>.</returns>
	/// <param name="validationResponse">Validation response.</param>
	/// <param name="context">Context.</param>
	private bool CommunicationErrorWasRaised(WWW validationResponse, StoreReceiptContext context)
	{
		string error = string.Empty;
		bool errorWasRaised = validationResponse == null || !string.IsNullOrEmpty (error = validationResponse.error);
		if (errorWasRaised)
			EventUtilities.Notify(ValidationConnectionFailed, context, error);
		return errorWasRaised;
	}
	
	/// <summary>
	/// Determines whether a signature error was raised.
	/// </summary>
	/// <returns><c>true</c> if a signature error was raised; otherwise, <c>false</c>.</returns>
	/// <param name="validationResponse">Validation response.</param>
	/// <param name="context">Context.</param>
	private bool SignatureErrorWasRaised(WWW validationResponse, StoreReceiptContext context)
	{
		// Both headers are required. The digest is recomputed over the raw response text with the
		// decoded salt and must equal the header exactly, including case.
		bool errorWasRaised = validationResponse == null ||
			!validationResponse.responseHeaders.ContainsKey (DigestHeaderKey) ||
			!validationResponse.responseHeaders.ContainsKey (SaltHeaderKey) ||
			! IsServerSignatureValid (validationResponse.responseHeaders [DigestHeaderKey], validationResponse.text, ConvertSaltFromBase64 (validationResponse.responseHeaders [SaltHeaderKey]));
		if (errorWasRaised)
			EventUtilities.Notify(ValidationSignatureFailed, context);
		return errorWasRaised;
	}

	/// <summary>
	/// Converts the salt from base64.
	/// </summary>
	/// <returns>The salt from base64.</returns>
	/// <param name="saltBase64">Salt base64.</param>
	private string ConvertSaltFromBase64(string saltBase64)
	{
		if (string.IsNullOrEmpty(saltBase64))
			return string.Empty;

		// The salt header must be valid Base64; Convert.FromBase64String throws FormatException
		// otherwise.
		byte[] saltByte = Convert.FromBase64String(saltBase64);
		string saltString = System.Text.Encoding.UTF8.GetString(saltByte);

		return saltString;
	}
	
	/// <summary>
	/// Determines whether this instance is server signature valid.
	/// </summary>
	/// <returns><c>true</c> if this instance is server signature valid; otherwise, <c>false</c>.</returns>
	/// <param name="signature">Signature.</param>
	/// <param name="message">Message.</param>
	/// <param name="salt">Salt.</param>
	private bool IsServerSignatureValid(string signature, string message, string salt)
	{
		string digest = GetDigest (message, salt);
		return ! string.IsNullOrEmpty(signature) && signature.Equals(digest);
	}
	#endregion

	#region Response
	/// <summary>
	/// Parses the response to determine whether the context receipt was accepted.
	/// </summary>
	/// <param name="validationJsonObject">Validation json object.</param>
	/// <param name="context">Context.</param>
	private void HandleValidationResponse(JSONObject validationJsonObject, StoreReceiptContext context)
	{
		StoreReceiptResponse response = GetResponse(validationJsonObject);
		if (ValidationErrorRaised(response, context))
			return;
		EventUtilities.Notify(ValidationSucceeded, context);
	}
	
	/// <summary>
	/// Gets a response from the API's response JSON.
	/// </summary>
	/// <returns>The response.</returns>
	/// <param name="validationJsonObject">Validation json object.</param>
	private StoreReceiptResponse GetResponse(JSONObject validationJsonObject)
	{
		// Any missing field yields null, which ValidationErrorRaised reports as a failure with
		// code None. Only the first 10 characters of validation_ts are parsed as the date.
		if (validationJsonObject == null ||
		   validationJsonObject.GetField("status") == null ||
		   validationJsonObject.GetField("validation_ts") == null ||
		   string.IsNullOrEmpty(validationJsonObject.GetField("validation_ts").str) ||
		   validationJsonObject.GetField("validation_ts").str.Length < 10 ||
		   validationJsonObject.GetField("data") == null)
			return null;

		// Status is read as a JSON number and truncated to an int, so 80.0 becomes
		// ValidationError. Unlisted numbers are cast as they are.
		StoreReceiptResponse.StatusCode status = (StoreReceiptResponse.StatusCode)(int) validationJsonObject.GetField("status").f;
		DateTime timestamp;
		DateTime.TryParse(validationJsonObject.GetField("validation_ts").str.Substring(0, 10), out timestamp);
		Dictionary<string, string> data = validationJsonObject.GetField("data").ToDictionary();

		StoreReceiptResponse response = new StoreReceiptResponse(status, timestamp, data);
		return response;
	}

	/// <summary>
	/// Determines whether a validation error has occurred.
	/// </summary>
	/// <returns><c>true</c> if a validation error has occurred; otherwise, <c>false</c>.</returns>
	/// <param name="response">Response.</param>
	/// <param name="context">Context.</param>
	private bool ValidationErrorRaised(StoreReceiptResponse response, StoreReceiptContext context)
	{
		bool errorWasRaised = response == null || response.Status != StoreReceiptResponse.StatusCode.Ok;
		if (errorWasRaised)
			EventUtilities.Notify(ValidationFailed, context, GetValidationErrorCode(response));
		return errorWasRaised;
	}
	
	/// <summary>
	/// Gets the error code from the response.
	/// </summary>
	/// <returns>The validation error code.</returns>
	/// <param name="response">Response.</param>
	private ValidationErrorCode GetValidationErrorCode(StoreReceiptResponse response)
	{
		string errorString;
		int errorCode;
		// error_code arrives as a string inside data. An absent or non-numeric value gives None,
		// and a number outside this enum is cast unchanged.
		if (response == null ||
		   response.Data == null ||
		   !response.Data.TryGetValue("error_code", out errorString) ||
		   !int.TryParse(errorString, out errorCode))
			return ValidationErrorCode.None;
		return (ValidationErrorCode)errorCode;
	}
	#endregion
}
