/*
 * Completes its step immediately on start and waits for no event.
 */
using UnityEngine;

public class AutoActivateStepHandler : StepHandler
{
    #region Step Handler Override
    public override void StartHandler ()
    {
        // complete task
        CompleteHandler();
    }
    #endregion
}
