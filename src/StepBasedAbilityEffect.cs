/*
 * Runs a list of sub-effects one after another. On start it picks targets once through its own
 * targeting, aiming from the owning combat actor, and stores them. It then starts the first step,
 * and each reported completion of a listed step starts the next step in list order. Completion of
 * the last step, or a step that cannot start, marks this effect completed. Trait queries combine
 * this effect's traits with those of its sub-effects.
 */
using System.Collections.Generic;
using UnityEngine;


public class StepBasedAbilityEffect : AbilityEffect
{
    [SerializeField]
    List<AbilityEffect> effects;
    public List<AbilityEffect> Effects
    {
        get
        {
            return effects;
        }
    }

    /// <summary>
    /// Builds a new list on each read: this effect's traits followed by every sub-effect's traits,
    /// with duplicates kept.
    /// </summary>
    public List<AbilityEffect.Trait> MergedTraits
    {
        get
        {
            var traits = new List<AbilityEffect.Trait>(Traits);
            foreach (AbilityEffect effect in Effects) {
                traits.AddRange(effect.Traits);
            }
            return traits;
        }
    }

    /// <summary>
    /// Targets chosen once at the start of the sequence and handed to steps that have no targeting
    /// of their own.
    /// </summary>
    List<CombatActor> selectedTargets;
    public List<CombatActor> SelectedTargets
    {
        get
        {
            return selectedTargets;
        }
        set
        {
            selectedTargets = value;
        }
    }

    public override AbilityEffectContext GetContext(AbilityActivationContext activationContext)
    {
        if (Effects == null) {
            return null;
        }
        return new AbilityEffectContext();
    }

    /*
     * Whenever a subeffect has finished, the step moves to the next.
     */
    public override void ContextStarted(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        base.ContextStarted(context, activationContext);
        CombatActor combatActor = GetOwnerCombatActor(activationContext);
        if (combatActor == null || Targeting == null) {
            return;
        }
        SelectedTargets = Targeting.GetTargets(combatActor);
        if (!StartSubEffect(Effects[0], activationContext)) {
            activationContext.SetEffectCompleted(this);
        }
        activationContext.EffectCompleted += EffectWasCompleted;
    }

    bool StartSubEffect(AbilityEffect effect, AbilityActivationContext activationContext)
    {
        AbilityEffectContext context = effect.GetContext(activationContext);
        // A step that returns a null context, or a sequence with no stored targets, stops the
        // chain here; the caller then marks the whole effect completed.
        if (context == null || SelectedTargets == null) {
            return false;
        }
        // Steps with their own targeting keep the targets their GetContext chose; the other steps
        // get the shared stored targets.
        if (effect.Targeting == null) {
            context.AddTargets(SelectedTargets);
        }
        activationContext.EffectContexts[effect] = context;
        effect.ContextStarted(context, activationContext);
        return true;
    }

    void AddTargets(AbilityEffect effect, AbilityEffectContext effectContext, AbilityActivationContext activationContext)
    {
        if (effect.Targeting == null) {
            effectContext.AddTargets(SelectedTargets);
        } else {
            effectContext.AddTargets(Targeting.GetTargets(GetOwnerCombatActor(activationContext)));
        }
    }

    void EffectWasCompleted(AbilityActivationContext activationContext, AbilityEffect effect) 
    {
        if (activationContext == null || effect == null || !Effects.Contains(effect)) {
            return;
        }

        // Example: with three steps, step 0 finishing starts step 1, and step 1 finishing starts
        // step 2. Step 2 finishing (index 2 = Count - 1) ends the sequence.
        int stepIndex = Effects.IndexOf(effect);
        if (stepIndex < 0 || stepIndex >= Effects.Count - 1) {
            activationContext.SetEffectCompleted(this);
            return;
        }
        if (!StartSubEffect(Effects[stepIndex + 1], activationContext)) {
            activationContext.SetEffectCompleted(this);
        }

    }

    public override bool HasTrait(Trait trait)
    {
        // True if this effect has the trait, or if any sub-effect reports it through that
        // sub-effect's own HasTrait.
        return base.HasTrait(trait) || SubEffectsHaveTrait(trait);
        
    }

    bool SubEffectsHaveTrait(Trait trait)
    {
        foreach (AbilityEffect effect in Effects) {
            if (effect.HasTrait(trait)) {
                return true;
            }
        }
        return false;
    }

    public override bool HasTraits(List<Trait> requiredTraits)
    {
        // Example: own traits [A] plus a sub-effect with [B] satisfy a required list of [A, B],
        // even though no single effect has both.
        List<Trait> traits = MergedTraits;
        if (traits == null || requiredTraits == null) {
            return false;
        }
        foreach (Trait trait in requiredTraits) {
            if (!traits.Contains(trait)) {
                return false;
            }
        }
        return true;
    }

    public override bool HasAnyTrait(List<Trait> requiredTraits)
    {
        List<Trait> traits = MergedTraits;
        if (traits == null || requiredTraits == null) {
            return false;
        }
        foreach (Trait trait in requiredTraits) {
            if (traits.Contains(trait)) {
                return true;
            }
        }
        return false;
    }

    public override void Accept(IFoundationVisitor visitor)
    {
        visitor.Visit(this);
    }

}
