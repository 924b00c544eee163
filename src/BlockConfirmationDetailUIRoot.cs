/*
 * Wraps the block confirmation controller and re-raises its confirm press and the close press,
 * with this root as the sender. The confirm subscription exists only while this object is enabled,
 * so presses made while it is disabled are not passed on. SetupUI hands the item straight to the
 * controller, which redraws.
 */
using System;
using UnityEngine;

public class BlockConfirmationDetailUIRoot : ConfirmationDetailUIRoot
{
    [SerializeField]
	private BlockConfirmationDetailUIController confirmationDetailController = null;

    public event Action<BlockConfirmationDetailUIRoot> CloseButtonPressed = null;
    public event Action<BlockConfirmationDetailUIRoot, BlockConfirmationDetailUIController> ConfirmButtonPressed = null;

    public BlockConfirmationDetailUIController ConfirmationDetailController { get { return this.confirmationDetailController; } }
    
    public void OnEnable()
    {
        // OnEnable adds the handler and OnDisable removes it, so each enable cycle holds one
        // subscription.
        ConfirmationDetailController.ConfirmButtonPressed += this.OnConfirmButtonPressed;
    }

    public void OnDisable()
    {
        ConfirmationDetailController.ConfirmButtonPressed -= this.OnConfirmButtonPressed;
    }

    public void SetupUI(BlockArchiveItem item)
    {
        this.ConfirmationDetailController.Item = item;
    }
    
    public void OnCloseButtonPressed()
    {
        EventUtilities.Notify(this.CloseButtonPressed, this);
    }
    
    public void OnConfirmButtonPressed(ConfirmationDetailUIController detailController)
    {
        // The base event passes a ConfirmationDetailUIController, and the cast gives null if it is
        // a different subclass.
        EventUtilities.Notify(this.ConfirmButtonPressed, this, detailController as BlockConfirmationDetailUIController);
    }

}
