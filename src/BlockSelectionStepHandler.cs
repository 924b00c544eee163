/*
 * Completes a tutorial step when the player confirms a block in the block selection UI. The
 * subscription is made in StartHandler and is removed by the first confirmation that carries both
 * a controller and a block.
 */
using UnityEngine;

public class BlockSelectionStepHandler : StepHandler
{
    #region Step Handler Override
    public override void StartHandler ()
    {
        // inherit
        base.StartHandler();

        if (StepController == null || StepController.BlockSelectionUIController == null)
        {
            return;
        }
        StepController.BlockSelectionUIController.BlockSelectionConfirmed += BlockWasConfirmed;
    }
    #endregion

    #region BlockSelection Events
    private void BlockWasConfirmed (BlockSelectionUIController controller, Block block)
    {
        if (controller == null || block == null)
        {
            return;
        }

        StepController.BlockSelectionUIController.BlockSelectionConfirmed -= BlockWasConfirmed;

        // complete task
        CompleteHandler();
    }
    #endregion
}
