/*
 * Completes a tutorial step on the next item press reported by the tutorial UI controller assigned
 * to the step controller.
 */
using UnityEngine;

public class ClickStepHandler : StepHandler
{
    #region Monobehaviour
    public override void StartHandler ()
    {
        // inherit
        base.StartHandler();

        if (StepController == null || StepController.TutorialUIController == null)
        {
            return;
        }

        StepController.TutorialUIController.itemPressed += ItemWasPressed;
    }
    #endregion

    #region TutorialUIController Events
    private void ItemWasPressed (TutorialUIController tutorialUIController)
    {
        // Presses from any other tutorial UI controller are ignored and the subscription stays.
        if (StepController.TutorialUIController == null || StepController.TutorialUIController != tutorialUIController)
        {
            return;
        }

        StepController.TutorialUIController.itemPressed -= ItemWasPressed;

        CompleteHandler();
    }
    #endregion
}
