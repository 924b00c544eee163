/*
 * After the delay passes, this dismisses the targets held in its context. Because the effect then
 * completes and leaves the activation, each activation dismisses its targets once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Dismisses every target, then completes like every other effect's Perform.
/// </summary>
public class ActorDismissEffect : AbilityEffect
{
    public override void Perform(AbilityEffectContext context, AbilityActivationContext activationContext) 
    {
        base.Perform(context, activationContext);
        HandlePerform(context, activationContext);
        activationContext.SetEffectCompleted(this);
    }

    void HandlePerform(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        // A null context dismisses nobody, but the effect still completes below.
        List<CombatActor> targets = context != null ? context.Targets : null;
        if (targets == null) { return; }

        foreach (CombatActor target in targets) {
            target.Dismiss();
        }
    }
}
