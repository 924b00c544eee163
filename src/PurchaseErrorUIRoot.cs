/*
 * Wraps a purchase error panel. On Start it plays its presentation tweeners forward, and
 * SetupErrorUI passes the error text to the inner controller. Button presses are raised again as
 * this root's own events, so a listener receives the root along with the controller. The
 * controller's OK event is relayed only while the object is enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PurchaseErrorUIRoot : MonoBehaviour 
{
	[SerializeField]
	private PurchaseErrorUIController purchaseErrorController = null;

	[SerializeField]
	private List<UITweener> presentationTweeners = null;

	/// <summary>
	/// Both events start with an empty delegate, so they are never null when raised.
	/// </summary>
	public event Action<PurchaseErrorUIRoot> CloseButtonPressed = delegate {};
	public event Action<PurchaseErrorUIRoot, PurchaseErrorUIController> OkButtonPressed = delegate {};

	#region properties

	public PurchaseErrorUIController PurchaseErrorController { get { return purchaseErrorController; } }

	public List<UITweener> PresentationTweeners { get { return presentationTweeners; } }

	#endregion

	#region overrides

	public void Start () 
	{
		PlayPresentationTweeners(true);
	}

	#endregion

	#region private methods

	private void PlayPresentationTweeners (bool forward)
	{
		PresentationTweeners.PlayTweeners(forward);
	}

	#endregion

	#region MonoBehaviour methods

	public void OnEnable ()
	{
		// The handler is added here and removed in OnDisable, so disabling and re-enabling the
		// object does not attach it twice.
		PurchaseErrorController.OkButtonPressed += OnOkButtonPressed;
	}

	public void OnDisable ()
	{
		PurchaseErrorController.OkButtonPressed -= OnOkButtonPressed;
	}

	#endregion

	#region UI interaction

	public void SetupErrorUI (string error)
	{
		PurchaseErrorController.SetupErrorUI(error);
	}
		
	public void OnCloseButtonPressed ()
	{
		CloseButtonPressed.Notify(this);
	}
		
	public void OnOkButtonPressed (PurchaseErrorUIController controller)
	{
		OkButtonPressed.Notify(this, controller);
	}

	#endregion
}
