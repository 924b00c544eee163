/*
 * Completes a tutorial step once the player presses the UI ability button bound to the configured
 * ability. Starting the handler subscribes to the step controller's UI controller. The first
 * matching press unsubscribes and completes the step, while presses for other abilities are
 * ignored and listening continues.
 */
using UnityEngine;

public class AbilityActivatedStepHandler : StepHandler
{
    #region Editor Fields
    [SerializeField]
    private Ability abilityToWaitFor;
    #endregion

    #region Properties
    public Ability AbilityToWaitFor { get { return abilityToWaitFor; } }
    #endregion

    #region Step Handler Override
    public override void StartHandler ()
    {
        // inherit
        base.StartHandler();

        // wait for ability clicked UIController
        if (StepController == null || StepController.UIController == null)
        {
            // Without a step or UI controller nothing is subscribed, so no button press can
            // complete this step.
            return;
        }
        StepController.UIController.AbilityButtonPressed += AbilityWasActivated;
    }
    #endregion

    #region UIController Events
    private void AbilityWasActivated (BattlefieldUIController controller, AbilityUIButton button)
    {
        if (controller == null || button == null || AbilityToWaitFor == null || button.Ability != AbilityToWaitFor)
        {
            return;
        }

        // stop listening
        StepController.UIController.AbilityButtonPressed -= AbilityWasActivated;

        // complete task
        CompleteHandler();
    }
    #endregion
}
