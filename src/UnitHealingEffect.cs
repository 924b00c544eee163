/*
 * Applies the configured healing from the owning combat actor to each target in the context, then
 * marks the effect completed.
 */
using UnityEngine;


public class UnitHealingEffect : AbilityEffect
{
    [SerializeField]
    CombatDamage baseHealing;
    public CombatDamage BaseHealing
    {
        get
        {
            return baseHealing;
        }
    }

    public override void Perform(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        base.Perform(context, activationContext);
        CombatActor combatActor = GetOwnerCombatActor(activationContext);
        // An empty context is not refilled here and nothing is cancelled; the effect just returns
        // without reporting completion.
        if (context == null || context.Targets.Count <= 0 || activationContext == null || combatActor == null) {
            return;
        }
        foreach (CombatActor target in context.Targets) {
            BaseHealing.ApplyHealing(combatActor, target, context);
        }
        activationContext.SetEffectCompleted(this);
    }

    public override void Accept(IFoundationVisitor visitor)
    {
        visitor.Visit(this);
    }

}
