/*
 * Root of the purchase-completed popup. It plays its tweeners on Start and raises
 * CloseButtonPressed for the close button. While enabled, it re-raises the child controller's
 * archive press as its own ArchiveButtonPressed, together with the controller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PurchaseCompletedUIRoot : MonoBehaviour
{
	#region Parameters

	[SerializeField]
	private PurchaseCompletedUIController purchaseCompletedController;
	public PurchaseCompletedUIController PurchaseCompletedController {
		get { return purchaseCompletedController; }
	}

	[SerializeField]
	private List<UITweener> presentationTweeners;
	public List<UITweener> PresentationTweeners {
		get { return presentationTweeners; }
	}

	public event Action<PurchaseCompletedUIRoot> CloseButtonPressed;
	public event Action<PurchaseCompletedUIRoot, PurchaseCompletedUIController> ArchiveButtonPressed;

	#endregion

	#region Private Methods

	public void Start()
	{
		PlayPresentationTweeners(true);
	}

	private void PlayPresentationTweeners(bool forward)
	{
		PresentationTweeners.PlayTweeners(forward);
	}

	#endregion

	#region UIEvents

	public void OnEnable()
	{
		// Subscribed here and removed in OnDisable, so archive presses are only forwarded while
		// the popup is enabled.
		PurchaseCompletedController.ArchiveButtonPressed += OnArchiveButtonPressed;
	}

	public void OnDisable()
	{
		PurchaseCompletedController.ArchiveButtonPressed -= OnArchiveButtonPressed;
	}

	public void OnCloseButtonPressed()
	{
		EventUtilities.Notify(CloseButtonPressed, this);
	}

	public void OnArchiveButtonPressed(PurchaseCompletedUIController controller)
	{
		EventUtilities.Notify(ArchiveButtonPressed, this, controller);
	}

	#endregion
}
