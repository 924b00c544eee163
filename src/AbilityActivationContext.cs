using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Tracks one running activation of an ability by an owner: the per-effect contexts still in
/// progress and which of the ability's own effects have completed.
/// </summary>
public class AbilityActivationContext 
{
    #region Properties
    public Ability Ability 
    { 
        get; 
        set;
    }

    public Actor Owner 
    {
        get; 
        set;
    }

    /// <summary>
    /// Created on first access. Entries are removed as effects complete, so this holds only effects
    /// that are still running.
    /// </summary>
    public Dictionary<AbilityEffect, AbilityEffectContext> EffectContexts
    {
        get { return effectContexts ?? (effectContexts = new Dictionary<AbilityEffect, AbilityEffectContext>()); }
    }

    Dictionary<AbilityEffect, AbilityEffectContext> effectContexts;

    HashSet<AbilityEffect> CompletedEffects
    {
        get { return completedEffects ?? (completedEffects = new HashSet<AbilityEffect>()); }
    }

    HashSet<AbilityEffect> completedEffects;
    #endregion


    #region Events
    public event Action<AbilityActivationContext> DidComplete;
    public event Action<AbilityActivationContext> DidCancel;
    public event Action<AbilityActivationContext, AbilityEffect> EffectCompleted;
    public event Action<AbilityActivationContext, AbilityEffect, AbilityEffectContext> EffectActivated;
    #endregion


    #region Event Handling
    /// <summary>
    /// Does nothing unless every effect of the ability already has a context, so effects are never
    /// started half-configured.
    /// </summary>
    public void Start()
    {
        if (!IsLegal()) { return; }

        foreach (AbilityEffect effect in Ability.Effects) {
            effect.ContextStarted(EffectContexts[effect], this);
        }
    }

    /// <summary>
    /// Legal means an ability and owner are set and every effect of the ability has a context or
    /// has completed, so an ability with several effects stays legal until the last one completes.
    /// </summary>
    public bool IsLegal()
    {
        return Ability != null && Owner != null && EffectsHaveContexts();
    }

    bool EffectsHaveContexts() 
    {
        foreach (AbilityEffect effect in Ability.Effects) {
            if (!EffectContexts.ContainsKey(effect) && !IsEffectCompleted(effect)) { return false; }
        }

        return true;
    }

    /// <summary>
    /// Only effects that still have a context are updated, so completed effects stop receiving
    /// updates.
    /// </summary>
    public void Update()
    {
        if (!IsLegal()) { return; }
        
        // Need to create a new list because effects can remove themselves from the list during updates
        var effects = new List<AbilityEffect>(EffectContexts.Keys); 

        foreach (AbilityEffect effect in effects) {
            effect.ContextUpdated(EffectContexts[effect], this);
        }
    }

    public bool IsEffectCompleted(AbilityEffect effect) 
    {
        return CompletedEffects.Contains(effect);
    }

    /// <summary>
    /// Ignored for effects with no context or already completed, so each effect notifies completion
    /// at most once.
    /// </summary>
    public void SetEffectCompleted(AbilityEffect effect)
    {
        if (!IsLegal() || !EffectContexts.ContainsKey(effect) || IsEffectCompleted(effect)) { return; }

        AddCompletedEffectIfNeeded(effect);
        EventUtilities.Notify(EffectCompleted, this, effect);
        CompleteAbilityIfNeeded();
    }

    void AddCompletedEffectIfNeeded(AbilityEffect effect)
    {
        // Only add the effect to our hash list marking its completion if it is a part of our ability.
        // This is to account for ability effects that can spawn other ability effects.
        if (Ability.Effects.Contains(effect)) {
            CompletedEffects.Add(effect);
        }

        // Removed for spawned effects too, so they stop being updated even though they never count
        // toward completion.
        EffectContexts.Remove(effect);
    }

    /// <summary>
    /// Completion fires listeners first, then tells the ability, only once every effect of the
    /// ability is marked completed.
    /// </summary>
    void CompleteAbilityIfNeeded()
    {
        bool didComplete = AreAllEffectsCompleted();
        
        if (didComplete) {
            EventUtilities.Notify(DidComplete, this);
            Ability.Complete(this);
        }
    }

    bool AreAllEffectsCompleted() 
    {
        foreach(AbilityEffect effect in Ability.Effects)
        {
            if (!IsEffectCompleted(effect)) { return false; }
        }

        return true;
    }

    /// <summary>
    /// Unlike completion, cancel has no legality or repeat guard; each call notifies again.
    /// </summary>
    public void Cancel()
    {
        EventUtilities.Notify(DidCancel, this);
        Ability.Cancel(this);
    }

    #endregion


    #region Notifications
    public void EffectStarted(AbilityEffect effect, AbilityEffectContext effectContext)
    {
        EventUtilities.Notify(EffectActivated, this, effect, effectContext);
    }
    #endregion
}
