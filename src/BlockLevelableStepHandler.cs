/*
 * Completes a tutorial step once any block of the player's turret reports that it can be leveled.
 * StartHandler subscribes to each block in SortedBlocks. The first report unsubscribes from all of
 * them and then completes the step.
 */
using UnityEngine;

public class BlockLevelableStepHandler : StepHandler
{
    #region Step Handler Override
    public override void StartHandler ()
    {
        // inherit
        base.StartHandler();

        if (StepController == null || StepController.PlayerTurret == null)
        {
            return;
        }
        foreach (Block block in StepController.PlayerTurret.SortedBlocks)
        {
            block.BlockIsLevelable += BlockIsLevelable;
        }
    }
    #endregion

    #region Block Events
    private void BlockIsLevelable (Block block)
    {
        if (block == null)
        {
            return;
        }

        // stop listening
        foreach (Block _block in StepController.PlayerTurret.SortedBlocks)
        {
            _block.BlockIsLevelable -= BlockIsLevelable;
        }

        // complete task
        CompleteHandler();
    }
    #endregion
}
