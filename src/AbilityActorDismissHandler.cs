/*
 * A completion handler that dismisses the activation's owner before running the base completion
 * handling.
 */
using UnityEngine;

public class AbilityActorDismissHandler : AbilityCompletionHandler
{
    #region Event Handling
    public override void AbilityDidComplete(AbilityActivationContext activationContext) 
    {
        HandleAbilityCompletion(activationContext);
        base.AbilityDidComplete(activationContext);
    }

    void HandleAbilityCompletion(AbilityActivationContext activationContext)
    {
        // Without an owner there is nothing to dismiss.
        if (activationContext == null || activationContext.Owner == null) { return; }

        activationContext.Owner.Dismiss();
    }
    #endregion
}
