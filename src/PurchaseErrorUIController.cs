/*
 * Shows a purchase error by handing the error text to errorLabel's JFGUILocalize as its only
 * parameter, and raises OkButtonPressed when OK is pressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PurchaseErrorUIController : MonoBehaviour
{
	#region Parameters

	[SerializeField]
	private UILabel errorLabel;
	public UILabel ErrorLabel
	{
		get { return errorLabel; }
	}

	public event Action<PurchaseErrorUIController> OkButtonPressed;

	#endregion

	#region Private Methods

	public void SetupErrorUI(string error)
	{
		// Without a JFGUILocalize on the label the error is not shown; otherwise the parameter
		// list is replaced with just the error string.
		var local = errorLabel.GetComponent<JFGUILocalize>();
		if (local == null) {
			return;
		}
		
		var parameters = new List<string>();
		parameters.Add(error);
		local.Parameters = parameters;
	}

	#endregion

	#region UIEvents

	public void OnOkButtonPressed()
	{
		EventUtilities.Notify(OkButtonPressed, this);
	}

	#endregion
}
