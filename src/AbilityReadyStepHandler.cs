/*
 * Completes a tutorial step when the configured ability's cooldown expires, on a block of the
 * player's turret or on an actor added to one. StartHandler subscribes to each block's cooldown
 * and actor-membership events. Actors that join a block get their own cooldown subscription, and
 * actors that leave lose it. The first matching expiry removes the block subscriptions and
 * completes the step.
 */
using UnityEngine;

public class AbilityReadyStepHandler : StepHandler
{
    #region Editor Fields
    [SerializeField]
    private Ability abilityToWaitFor;
    #endregion

    #region Properties
    public Ability AbilityToWaitFor { get { return abilityToWaitFor; } }
    #endregion

    #region Step Handler Override
    public override void StartHandler ()
    {
        // inherit
        base.StartHandler();

        // wait for ability cd expiration
        if (StepController == null || StepController.PlayerTurret == null)
        {
            return;
        }
        foreach (Block block in StepController.PlayerTurret.SortedBlocks)
        {
            block.AbilityCooldownExpired += AbilityCooldownExipred;
            block.ActorAdded += ActorWasAdded;
            block.ActorRemoved += ActorWasRemoved;
        }
    }
    #endregion

    #region Actor Events
    private void AbilityCooldownExipred (Actor actor, AbilityCooldownContext context)
    {
        // Expiries for any other ability return here and leave every subscription in place.
        if (actor == null || context == null || AbilityToWaitFor == null || AbilityToWaitFor != context.Ability)
        {
            return;
        }

        // stop listening
        foreach (Block block in StepController.PlayerTurret.SortedBlocks)
        {
            block.AbilityCooldownExpired -= AbilityCooldownExipred;
            block.ActorAdded -= ActorWasAdded;
            block.ActorRemoved -= ActorWasRemoved;
        }

        CompleteHandler();
    }
    #endregion

    #region Block Events
    /// <summary>
    /// Hooks the new actor's own cooldown event, so an actor added after the step starts can also
    /// complete it.
    /// </summary>
    private void ActorWasAdded (ICombatZone zone, Actor actor)
    {
        actor.AbilityCooldownExpired += AbilityCooldownExipred;
    }

    private void ActorWasRemoved (ICombatZone zone, Actor actor)
    {
        actor.AbilityCooldownExpired -= AbilityCooldownExipred;
    }
    #endregion
}
