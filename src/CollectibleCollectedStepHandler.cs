/*
 * Completes a tutorial step the first time the player's turret reports a power-up value change. It
 * subscribes in StartHandler and unsubscribes on the first notice that carries a turret.
 */
using UnityEngine;

public class CollectibleCollectedStepHandler : StepHandler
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
        StepController.PlayerTurret.PowerUpValueChanged += PowerUpChanged;
    }
    #endregion

    #region Turret Events
    private void PowerUpChanged (Turret turret)
    {
        if (turret == null)
        {
            return;
        }

        // stop listening
        StepController.PlayerTurret.PowerUpValueChanged -= PowerUpChanged;

        // complete task
        CompleteHandler();
    }
    #endregion
}
