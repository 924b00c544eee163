/*
 * Completes a tutorial step the first time any block on the player's turret levels up. It listens
 * to the turret's level-up event from StartHandler and unsubscribes on the first notice that
 * carries a turret and a block.
 */
using UnityEngine;

public class BlockLevelUpStepHandler : StepHandler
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
        StepController.PlayerTurret.BlockDidLevelUp += BlockLeveledUp;
    }
    #endregion

    #region Block Events
    private void BlockLeveledUp (Turret turret, Block block)
    {
        if (turret == null || block == null)
        {
            return;
        }

        // stop listening
        StepController.PlayerTurret.BlockDidLevelUp -= BlockLeveledUp;

        // complete task
        CompleteHandler();
    }
    #endregion
}
