/*
 * Holds a parsed validation server reply: a status code, a timestamp and a string map of extra
 * fields, all settable after construction.
 */
using System;
using System.Collections.Generic;

public class StoreReceiptResponse
{
	#region Constructor
	public StoreReceiptResponse(StatusCode status, DateTime timestamp, Dictionary<string, string> data)
	{
		Status = status;
		Timestamp = timestamp;
		Data = data;
	}
	#endregion

	#region Public Enums
	public enum StatusCode
	{
		Ok,
		/// <summary>
		/// Ok is 0. The validator casts the numeric status field to this enum, so any value other
		/// than 0, named or not, counts as a failure.
		/// </summary>
		ValidationError = 80
	}
	#endregion

	#region Getters / Setters
	public StatusCode Status
	{
		get;
		set;
	}
	public DateTime Timestamp
	{
		get;
		set;
	}
	public Dictionary<string, string> Data
	{
		get;
		set;
	}
	#endregion
}
