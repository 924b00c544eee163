/*
 * Has the owning combat actor kill each target in the context, then marks the effect completed. An
 * empty context is first refilled through this effect's targeting. If it stays empty, or there is
 * no owner combat actor, the ability is cancelled instead of this effect completing.
 */
using UnityEngine;


public class UnitKillEffect : AbilityEffect
{
    public override void Perform(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        base.Perform(context, activationContext);
        HandlePerform(context, activationContext);
    }

    void HandlePerform(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        if (HadToCancelAbility(context, activationContext)) {
            return;
        }
        CombatActor combatActor = GetOwnerCombatActor(activationContext);
        foreach (CombatActor target in context.Targets) {
            combatActor.Kill(target);
        }
        activationContext.SetEffectCompleted(this);
    }

    bool HadToCancelAbility(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        // Checking for the owner here means a missing owner cancels the ability before
        // combatActor.Kill is reached, where a null owner would throw.
        bool cancelAbility = !ContextHasValidTargets(context, activationContext) || GetOwnerCombatActor(activationContext) == null;
        if (cancelAbility) {
            activationContext.Ability.Cancel(activationContext);
        }
        return cancelAbility;
    }

    bool ContextHasValidTargets(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        if (context == null || activationContext == null) {
            return false;
        }
        FindNewTargetsIfNeeded(context, activationContext);
        return context.Targets.Count > 0;
    }

    void FindNewTargetsIfNeeded(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        CombatActor combatActor = GetOwnerCombatActor(activationContext);
        // Targets already in the context are used as they are; targeting from the owner runs only
        // when the list is empty.
        if (context.Targets.Count > 0 || combatActor == null) {
            return;
        }
        context.AddTargets(Targeting.GetTargets(combatActor));
    }

    public override void Accept(IFoundationVisitor visitor)
    {
        visitor.Visit(this);
    }

}
