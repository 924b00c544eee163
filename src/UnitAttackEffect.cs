/*
 * Deals the configured base damage from the owning combat actor to each target in the context,
 * then marks the effect completed. If the context arrives without targets, new ones are fetched
 * through this effect's targeting. If there are still none, or there is no owner combat actor, the
 * whole ability is cancelled instead.
 */
using UnityEngine;


public class UnitAttackEffect : AbilityEffect
{
    [SerializeField]
    CombatDamage baseDamage;
    public CombatDamage BaseDamage
    {
        get
        {
            return baseDamage;
        }
    }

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
            BaseDamage.ApplyDamage(combatActor, target, context);
        }
        activationContext.SetEffectCompleted(this);
    }

    bool HadToCancelAbility(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        // Ability.Cancel stops the entire activation, not just this effect; HandlePerform returns
        // at once when this is true, so no damage is dealt.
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
        // Targets already in the context are used as they are; targeting runs only when the
        // context is empty.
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
