/*
 * Root of the sigil confirmation panel. SetupUI hands the item to its controller, which refreshes
 * itself on assignment. The controller's confirm event and this root's close button are raised
 * again as events that carry this root. The confirm relay is active only while the object is
 * enabled.
 */
using UnityEngine;
using System;

public class SigilConfirmationDetailUIRoot : ConfirmationDetailUIRoot
{
	#region serialized fields

	[SerializeField]
	private SigilConfirmationDetailUIController confirmationDetailController = null;

	#endregion

	#region events

	public event Action<SigilConfirmationDetailUIRoot> CloseButtonPressed = delegate {};
	public event Action<SigilConfirmationDetailUIRoot, SigilConfirmationDetailUIController> ConfirmButtonPressed = delegate {};

	#endregion

	#region properties

	public SigilConfirmationDetailUIController ConfirmationDetailController { get { return confirmationDetailController; } }

	#endregion

	#region public methods

	public void OnEnable ()
	{
		ConfirmationDetailController.ConfirmButtonPressed += OnConfirmButtonPressed;
	}
	
	public void OnDisable ()
	{
        ConfirmationDetailController.ConfirmButtonPressed -= OnConfirmButtonPressed;
	}

	#endregion

	#region UI interaction

	public void SetupUI (SigilArchiveItem item)
	{
		ConfirmationDetailController.Item = item;
	}

	public void OnCloseButtonPressed ()
	{
		CloseButtonPressed.Notify(this);
	}

	public void OnConfirmButtonPressed (ConfirmationDetailUIController detailController)
	{
		// The as cast yields null if the controller is of another type, so listeners receive null
		// rather than an exception.
		ConfirmButtonPressed.Notify(this, detailController as SigilConfirmationDetailUIController);
	}

	#endregion
}
