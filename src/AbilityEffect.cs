/*
 * The base class for one effect of an ability, configured by serialized traits, delay, targeting
 * policy and delay-scaling stats. The activation asks GetContext for a per-activation effect
 * context. ContextStarted then stores a delay counter and the total delay in the context's Data,
 * and ContextUpdated advances the counter each frame and calls Perform once the delay is passed.
 * Subclasses override Perform and mark themselves completed on the activation. Trait queries and a
 * visitor hook let other code classify effects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AbilityEffect : MonoBehaviour 
{
    #region Traits
    public enum Trait
    {
        None,
        Attack,
        Creation,
        CollectibleSearching,
        CollectiblePickUp,
        Basic,
        Shield,
        Moving,
        Stunned,
        Death, 
    }
    #endregion


    #region ContextData
    /// <summary>
    /// These Data keys are shared with subclasses, and both values are stored as boxed floats.
    /// </summary>
    public const string DelayElapsedContextDataKey = "UnitAttackEffectDelay";
    public const string TotalDelayContextDataKey = "TotalDelay";
    #endregion


    #region Properties
    public List<AbilityEffect.Trait> Traits
    {
        get { return traits; }
    }

    public float Delay
    {
        get { return delay; }
    }

    public TargetingPolicy Targeting
    {
        get { return targeting; }
    }   

    public List<CombatStat> OwnerDelayStats
    {
        get { return ownerDelayStats; }
    }
    #endregion


    #region Fields
    [SerializeField] List<AbilityEffect.Trait> traits; 
    [SerializeField] float delay;
    [SerializeField] TargetingPolicy targeting;
    [SerializeField] List<CombatStat> ownerDelayStats;
    #endregion


    #region Event Handling
    public virtual AbilityEffectContext GetContext(AbilityActivationContext activationContext) 
    {
        CombatActor owner = GetOwnerCombatActor(activationContext);
        if (owner == null) { return null; }

        var context = new AbilityEffectContext();


        // Without a targeting policy the context always succeeds with no targets. With a policy
        // that finds nothing, the result is null, and that abandons the whole activation.
        if (Targeting == null) { return context; }

        var targets = Targeting.GetTargets(owner);
        if (targets == null || targets.Count <= 0) { return null; }

        context.AddTargets(targets);
        return context;
    }

    public CombatActor GetOwnerCombatActor(AbilityActivationContext activationContext)
    {
        if (activationContext == null) { return null; }

        return activationContext.Owner as CombatActor;
    }

    public virtual void ContextStarted(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        if (context == null) { return; }

        context.Data[DelayElapsedContextDataKey] = 0.0f;
        // The total delay is worked out once, at start, from the owner's current stats.
        context.Data[TotalDelayContextDataKey] = GetDelay(activationContext.Owner);

        activationContext.EffectStarted(this, context);
    }

    public virtual void ContextUpdated(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        object elapsedDelayValue;
        // A missing counter means ContextStarted has not run for this context, so the update is
        // skipped.
        if (context == null || !context.Data.TryGetValue(DelayElapsedContextDataKey, out elapsedDelayValue)) { return; }
            
        float delayElapsed = (float) elapsedDelayValue + Time.deltaTime;
        context.Data[DelayElapsedContextDataKey] =  delayElapsed;

        // Perform runs on every update after the delay until the effect completes and its context
        // leaves the activation. A Perform that never completes therefore repeats every frame.
        if (delayElapsed > (float) context.Data[TotalDelayContextDataKey]) { Perform(context, activationContext); }
    }

    public float GetDelay(Actor owner)
    {
        var delayAttribute = new FloatLinearAttribute(Delay);
        CombatStatUtils.SetupAttribute(delayAttribute, owner, OwnerDelayStats);

        // Max keeps the delay from falling below its base, so stats can only lengthen it: a base
        // of 1.0 with a composite of 0.7 gives 1.0, and a composite of 1.4 gives 1.4.
        return Mathf.Max(delayAttribute.CompositeValue, Delay);
    }

    public virtual void Perform(AbilityEffectContext context, AbilityActivationContext activationContext) {}
    #endregion


    #region Tag Queries
    public virtual bool HasTrait(AbilityEffect.Trait trait)
    {
        return Traits != null && Traits.Contains(trait);
    }

    public virtual bool HasTraits(List<AbilityEffect.Trait> requiredTraits)
    {
        // HasTraits needs every required trait, so an empty list gives true. Below, HasAnyTrait
        // needs one, so an empty list gives false.
        if (Traits == null || requiredTraits == null) { return false; }

        foreach (AbilityEffect.Trait trait in requiredTraits) {
            if (!Traits.Contains(trait)) { return false; }
        }

        return true;
    }   

    public virtual bool HasAnyTrait(List<AbilityEffect.Trait> requiredTraits)
    {
        if (Traits == null || requiredTraits == null) { return false; }

        foreach (AbilityEffect.Trait trait in requiredTraits) {
            if (Traits.Contains(trait)) { return true; }
        }

        return false;
    }
    #endregion


    #region Visitor
    public virtual void Accept(IFoundationVisitor visitor)
    {
        visitor.Visit(this);
    }
    #endregion
}
