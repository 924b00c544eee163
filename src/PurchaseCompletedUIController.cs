/*
 * Raises ArchiveButtonPressed with itself when the archive button is pressed.
 */
using UnityEngine;
using System;

public class PurchaseCompletedUIController : MonoBehaviour
{
	#region Parameters

	public event Action<PurchaseCompletedUIController> ArchiveButtonPressed;

	public void OnArchiveButtonPressed()
	{
		EventUtilities.Notify(ArchiveButtonPressed, this);
	}

	#endregion
}
