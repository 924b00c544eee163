/*
 * Attaches a copy of a configured modifier to each chosen target. Targeting aims from the owning
 * combat actor when there is one; otherwise it aims from the owner cast to a combat zone. With
 * neither, no context is produced. Perform creates one modifier context per target that is still
 * in combat, with the owner as its source, and then marks the effect completed.
 */
using System.Collections.Generic;
using UnityEngine;


public class ModifierEffect : AbilityEffect
{
    [SerializeField]
    Modifier modifier;
    public Modifier Modifier
    {
        get
        {
            return modifier;
        }
    }

    public override AbilityEffectContext GetContext(AbilityActivationContext activationContext)
    {
        List<CombatActor> targets = GetTargets(activationContext);
        if (targets == null) {
            return null;
        }
        var context = new AbilityEffectContext();
        context.AddTargets(targets);

        return context;
    }

    /// <summary>
    /// An owner that is not a combat actor is tried as an ICombatZone; if it is neither, targets
    /// stay null and GetContext returns null.
    /// </summary>
    List<CombatActor> GetTargets(AbilityActivationContext activationContext)
    {
        CombatActor combatActor = GetOwnerCombatActor(activationContext);
        if (combatActor == null) {
            return GetZoneTargets(activationContext);
        }
        return Targeting.GetTargets(combatActor);
    }

    List<CombatActor> GetZoneTargets(AbilityActivationContext activationContext)
    {
        var zone = activationContext.Owner as ICombatZone;
        if (zone == null) {
            return null;
        }
        return Targeting.GetTargets(zone);
    }

    public override void Perform(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        base.Perform(context, activationContext);
        Actor ownerActor = activationContext.Owner;
        // When the context has no targets or there is no owner, nothing is applied and completion
        // is not reported.
        if (context == null || context.FirstTarget == null || activationContext == null || ownerActor == null) {
            return;
        }
        foreach (CombatActor target in context.Targets) {
            AddModifierContext(ownerActor, target);
        }
        activationContext.SetEffectCompleted(this);
    }

    void AddModifierContext(Actor ownerCombatActor, CombatActor target)
    {
        // Targets that are no longer in combat are skipped, while the other targets still receive
        // the modifier.
        if (target == null || !target.IsInCombat) {
            return;
        }
        var context = Modifier.CreateContext();
        context.Owner = ownerCombatActor;
        context.Target = target;
        target.AddModifierContext(context);
    }

    public override void Accept(IFoundationVisitor visitor)
    {
        visitor.Visit(this);
    }

}
