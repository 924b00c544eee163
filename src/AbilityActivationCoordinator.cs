/*
 * Keeps the set of running ability activations and drives them each frame. CreateActivationContext
 * builds an activation with one effect context per ability effect, and AddAbilityActivationContext
 * registers it, subscribes to its DidComplete and DidCancel events and starts it. Unity's Update
 * then updates a snapshot of the set and drops contexts that are no longer legal. When an
 * activation completes or is canceled, the owner is told first and the context is then
 * unsubscribed and removed. Query methods find an owner's activations and cancel those below a
 * priority or whose traits the owner has disabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AbilityActivationCoordinator : MonoBehaviour
{
    #region Properties
    public HashSet<AbilityActivationContext> AbilityActivationContexts
    {
        get { return abilityActivationContexts ?? (abilityActivationContexts = new HashSet<AbilityActivationContext>()); } 
    }

    HashSet<AbilityActivationContext> abilityActivationContexts;
    #endregion


    #region Updating
    public void Update()
    {
        UpdateAbilityActivationContexts();
    }

    /// <summary>
    /// Returns null when creation fails; a context that is created has every effect context filled,
    /// so it passes the legality check and is registered and started.
    /// </summary>
    public AbilityActivationContext AddAbilityActivationContext(Actor owner, Ability ability)
    {
        AbilityActivationContext context = CreateActivationContext(owner, ability);
        AddAbilityActivationContext(context);

        return context;
    }
    #endregion 


    #region Ability Activation
    public AbilityActivationContext CreateActivationContext(Actor owner, Ability ability)
    {
        // An ability with no effects is rejected: its activation could never complete, since
        // completion comes only through SetEffectCompleted on an effect that has a context.
        if (owner == null || ability == null || ability.Effects.Count <= 0) { return null; }

        AbilityActivationContext context = ability.CreateActivationContext();
        if (context == null) { return null; }

        context.Ability = ability;
        context.Owner = owner;

        foreach (AbilityEffect effect in ability.Effects) 
        {
            AbilityEffectContext effectContext = effect.GetContext(context);
            // One effect without a context (for example, a targeting policy that finds no targets)
            // abandons the whole activation and discards the partly filled context.
            if (effectContext == null) { return null; }
            context.EffectContexts[effect] = effectContext;
        }

        return context;
    }

    public void AddAbilityActivationContext(AbilityActivationContext abilityActivationContext)
    {
        // Null or illegal contexts are ignored without error and are never started.
        if (abilityActivationContext == null || !abilityActivationContext.IsLegal()) { return; }
        
        AbilityActivationContexts.Add(abilityActivationContext);
        abilityActivationContext.DidComplete += AbilityActivationDidComplete;
        abilityActivationContext.DidCancel += AbilityActivationDidCancel;

        // The handlers are subscribed before Start, so a completion or cancel raised while effects
        // start already reaches them.
        abilityActivationContext.Start();
    }
    #endregion
        

    #region Event Handling
    public void AbilityActivationDidComplete (AbilityActivationContext abilityActivationContext)
    {
        // The owner hears of the completion before the context leaves the set.
        if (abilityActivationContext == null || abilityActivationContext.Owner == null) { return; }

        abilityActivationContext.Owner.AbilityActivationFinished(abilityActivationContext);

        RemoveAbilityActivationContext(abilityActivationContext);
    }

    public void RemoveAbilityActivationContext(AbilityActivationContext abilityActivationContext)
    {
        // Removing a context that is not in the set does nothing, so a second removal is harmless.
        if (abilityActivationContext == null || !AbilityActivationContexts.Contains(abilityActivationContext)) { return; }
        
        abilityActivationContext.DidComplete -= AbilityActivationDidComplete;
        abilityActivationContext.DidCancel -= AbilityActivationDidCancel;
        AbilityActivationContexts.Remove(abilityActivationContext);
    }

    public void AbilityActivationDidCancel(AbilityActivationContext abilityActivationContext)
    {
        if (abilityActivationContext == null || abilityActivationContext.Owner == null) { return; }

        abilityActivationContext.Owner.AbilityActivationCanceled(abilityActivationContext);
        
        RemoveAbilityActivationContext(abilityActivationContext);
    }

    void UpdateAbilityActivationContexts()
    {
        // Make a copy of the list because items can be added or removed during the updating of the items in this list
        HashSet<AbilityActivationContext> contexts = new HashSet<AbilityActivationContext>(AbilityActivationContexts);

        foreach (AbilityActivationContext context in contexts) {
            if (WasAbilityActivationContextRemoved(context)) { return; }

            context.Update();
        }
    }

    bool WasAbilityActivationContextRemoved(AbilityActivationContext abilityActivationContext)
    {
        // Illegal means the ability or owner is null, or some effect has neither a context nor a
        // completed mark.
        bool wasRemoved = abilityActivationContext == null || !abilityActivationContext.IsLegal();
        if (wasRemoved) { RemoveAbilityActivationContext(abilityActivationContext); }

        return wasRemoved;
    }
    #endregion


    #region Queries
    /// <summary>
    /// Returns the first match in HashSet order, which is unspecified when several activations
    /// share an owner and ability.
    /// </summary>
    public AbilityActivationContext GetAbilityActivationContext(Actor owner, Ability ability)
    {
        if (owner == null || ability == null) { return null; }

        foreach (AbilityActivationContext context in AbilityActivationContexts)
        {
            if (owner.Equals(context.Owner) && ability.Equals(context.Ability)) { return context; }
        }

        return null;
    }

    public List<AbilityActivationContext> GetAbilityActivationContexts(Actor owner)
    {
        // A null owner gives null, while an owner with no activations gives an empty list.
        if (owner == null) { return null; }

        var contexts = new List<AbilityActivationContext>();
        foreach (AbilityActivationContext context in AbilityActivationContexts)
        {
            if (owner.Equals(context.Owner)) { contexts.Add(context); } 
        }

        return contexts;
    }

    public void CancelAbilityActivationContexts(Actor owner, int priority)
    {
        if (owner == null) { return; }

        // Cancel raises DidCancel, which removes the context from the set, so the loop runs over a
        // copy to avoid changing the set while it is being enumerated.
        var contextsCopy = new List<AbilityActivationContext>(AbilityActivationContexts);
        foreach (AbilityActivationContext context in contextsCopy)
        {
            // The comparison is strict: a priority of 3 cancels activations with priority 0 to 2
            // and keeps those with priority 3.
            if (owner.Equals(context.Owner) && context.Ability.Priority < priority) { context.Cancel(); } 
        }
    }

    public void CancelAbilityActivationContextsIfDisabled(Actor owner)
    {
        if (owner == null) { return; }

        var contextsCopy = new List<AbilityActivationContext>(AbilityActivationContexts);
        foreach (AbilityActivationContext context in contextsCopy)
        {
            if (owner.Equals(context.Owner) && owner.IsAnyTraitDisabled(context.Ability)) { context.Cancel(); }
        }
    }
    #endregion
}
