using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Dismisses every target on each Perform call.
/// </summary>
public class ActorDismissEffect : AbilityEffect
{
    public override void Perform(AbilityEffectContext context, AbilityActivationContext activationContext) 
    {
        base.Perform(context, activationContext);
        HandlePerform(context, activationContext);
    }

    void HandlePerform(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        List<CombatActor> targets = context != null ? context.Targets : null;
        if (targets == null) { return; }

        foreach (CombatActor target in targets) {
            target.Dismiss();
        }
    }
}
