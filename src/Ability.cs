/*
 * Holds an ability's inspector-set configuration (priority, cooldown and its scaling stats, effect
 * list) and passes lifecycle calls on to optional handler components. Gameplay start, cooldown
 * expiry, completion and cancelation each go through a virtual method that hands off to a matching
 * handler. Each of these does nothing when its handler is unassigned. Subclasses can override the
 * virtual hooks or CreateActivationContext, and the effect queries filter the Effects list by
 * trait.
 */
using UnityEngine;
using System.Collections.Generic;

// A behavior performed by an actor. Abilities have optional cooldowns and multiple
// effects that change functionality.
public class Ability : MonoBehaviour
{
   #region Properties
   [SerializeField]
      private int priority;
   public int Priority
   {
      get { return priority; }
   }

   [SerializeField]
      private AbilityBeginGameplayHandler beginGameplayHandler;
   public AbilityBeginGameplayHandler BeginGameplayHandler
   {
      get { return beginGameplayHandler; }
   }

   [SerializeField]
      private float cooldown;
   public float Cooldown
   {
      get { return cooldown; }
   }

   [SerializeField]
      private List<CombatStat> cooldownScalingStats;
   public List<CombatStat> CooldownScalingStats
   {
      get { return cooldownScalingStats; }
   }
   #endregion

   #region Cooldown Handling
   [SerializeField]
      private AbilityCooldownExpirationHandler cooldownExpirationHandler;
   public AbilityCooldownExpirationHandler CooldownExpirationHandler
   {
      get { return cooldownExpirationHandler; }
   }
   #endregion

   #region Completion Handling
   [SerializeField]
      private AbilityCompletionHandler completionHandler;
   public AbilityCompletionHandler CompletionHandler
   {
      get { return completionHandler; }
   }

   [SerializeField]
      private AbilityCompletionHandler cancelationHandler;
   public AbilityCompletionHandler CancelationHandler
   {
      get { return cancelationHandler; }
   }
   #endregion

   #region Effect Handling
   [SerializeField]
      private List<AbilityEffect> effects;
   public List<AbilityEffect> Effects
   {
      get { return effects; }
   }
   #endregion

   #region Gameplay
   /// <summary>
   /// Lets the begin-gameplay handler react when an actor starts using this ability; without an
   /// assigned handler the call does nothing.
   /// </summary>
   public virtual void BeginGameplay(Actor actor)
   {
      if (BeginGameplayHandler == null)
      {
         return;
      }

      BeginGameplayHandler.AbilityBeganGameplay(this, actor);
   }
   #endregion

   #region Cooldown Handling
   /// <summary>
   /// Empty hook for subclasses; the base class takes no action on cooldown updates, and likewise
   /// none on cancelation below.
   /// </summary>
   public virtual void CooldownDidUpdate(AbilityCooldownContext cooldownContext) { }

   public virtual void CooldownDidExpire(AbilityCooldownContext cooldownContext)
   {
      HandleCooldownExpiration(cooldownContext);
   }

   /// <summary>
   /// Both the context and the handler must be non-null before the expiration handler runs; if
   /// either is missing, expiry is silently skipped.
   /// </summary>
   private void HandleCooldownExpiration(AbilityCooldownContext cooldownContext)
   {
      if (cooldownContext == null || CooldownExpirationHandler == null)
      {
         return;
      }

      CooldownExpirationHandler.CooldownDidExpire(cooldownContext);
   }

   public virtual void CooldownDidCancel(AbilityCooldownContext cooldownContext) { }
   #endregion

   #region Completion Handling
   /// <summary>
   /// Returns a fresh, empty context on every call; subclasses can override it to supply a richer
   /// context that later reaches Complete or Cancel.
   /// </summary>
   public virtual AbilityActivationContext CreateActivationContext()
   {
      return new AbilityActivationContext();
   }

   public virtual void Complete(AbilityActivationContext activationContext)
   {
      HandleCompletion(activationContext);
   }

   private void HandleCompletion(AbilityActivationContext activationContext)
   {
      if (activationContext == null || CompletionHandler == null)
      {
         return;
      }

      CompletionHandler.AbilityDidComplete(activationContext);
   }

   public virtual void Cancel(AbilityActivationContext activationContext)
   {
      HandleCancelation(activationContext);
   }

   /// <summary>
   /// Cancelation reuses the AbilityCompletionHandler type and its AbilityDidComplete method, so
   /// whatever handler sits in the cancelation slot decides what a cancel does.
   /// </summary>
   private void HandleCancelation(AbilityActivationContext activationContext)
   {
      if (activationContext == null || CancelationHandler == null)
      {
         return;
      }

      CancelationHandler.AbilityDidComplete(activationContext);
   }
   #endregion

   #region Effect Handling
   /// <summary>
   /// Builds a new list on each call, so callers may change it freely. Passing Trait.None matches
   /// every effect: with three effects of which one has trait X, asking for X returns one effect
   /// and asking for None returns all three.
   /// </summary>
   public List<AbilityEffect> GetEffects(AbilityEffect.Trait requiredTrait)
   {
      List<AbilityEffect> requiredEffects = new List<AbilityEffect>();

      foreach (AbilityEffect effect in Effects)
      {
         if (requiredTrait == AbilityEffect.Trait.None || effect.HasTrait(requiredTrait))
         {
            requiredEffects.Add(effect);
         }
      }

      return requiredEffects;
   }

   /// <summary>
   /// Returns true at the first effect whose HasTraits accepts the whole list; a null list or an
   /// empty Effects list yields false.
   /// </summary>
   public bool AnyEffectHasTraits(List<AbilityEffect.Trait> requiredTraits)
   {
      if (requiredTraits == null)
      {
         return false;
      }

      foreach (AbilityEffect effect in Effects)
      {
         if (effect.HasTraits(requiredTraits))
         {
            return true;
         }
      }

      return false;
   }

   private string GetTraitString(List<AbilityEffect.Trait> requiredTraits)
   {
      string traitString = string.Empty;

      foreach (AbilityEffect.Trait trait in requiredTraits)
      {
         traitString += trait + ", ";
      }

      return traitString.Substring(0, traitString.Length - 2);
   }
   #endregion
}
