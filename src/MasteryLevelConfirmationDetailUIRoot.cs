/*
 * Confirmation root that hands a block item to its detail controller. While enabled, it forwards
 * that controller's confirm press, together with the controller, through its own
 * ConfirmButtonPressed. Its close handler raises CloseButtonPressed.
 */
using UnityEngine;

public class MasteryLevelConfirmationDetailUIRoot : ConfirmationDetailUIRoot 
{
	public event System.Action<MasteryLevelConfirmationDetailUIRoot> CloseButtonPressed;
	public event System.Action<MasteryLevelConfirmationDetailUIRoot,MasteryLevelConfirmationDetailUIController> ConfirmButtonPressed;
	
	[SerializeField]
	private MasteryLevelConfirmationDetailUIController confirmationDetailController = null;
	public MasteryLevelConfirmationDetailUIController ConfirmationDetailController 
	{
		get
		{
			return confirmationDetailController;
		}
	}
	
	public void OnEnable()
	{
		// Subscribed on enable and removed on disable, so a disabled root forwards no confirm
		// presses.
		ConfirmationDetailController.ConfirmButtonPressed += OnConfirmButtonPressed;
	}

	public void OnDisable()
	{
		ConfirmationDetailController.ConfirmButtonPressed -= OnConfirmButtonPressed;
	}

	public void SetupUI(BlockArchiveItem item)
	{
		// Setting Item makes the controller refresh its text and fade in.
		ConfirmationDetailController.Item = item;
	}

	public void OnCloseButtonPressed()
	{
		if (CloseButtonPressed != null)
		{
			CloseButtonPressed(this);	
		}
	}
	
	public void OnConfirmButtonPressed(ConfirmationDetailUIController detailController)
	{		
		if (ConfirmButtonPressed != null)
		{
			// The cast yields null if a controller of another type is passed in.
			ConfirmButtonPressed(this, detailController as MasteryLevelConfirmationDetailUIController);
		}
	}	
}
