/*
 * Drives a turret automatically for the computer player. BeginInput subscribes to the turret and
 * block events selected by the three Manage flags, and those events queue activation contexts that
 * carry the matching delay. Update advances every queued context by the frame time. A context
 * whose time has reached its delay calls back UseAbility, LevelUpBlock or UsePowerUp, which
 * forward the action to the input controller and drop the context. ResetInput unsubscribes and
 * discards all pending contexts, so the queue only holds actions requested since the last
 * BeginInput.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CPUTurretInputCoordinator : InputCoordinator<TurretInputController>
{
	[SerializeField] bool manageAbilityActivation;
	[SerializeField] float abilityActivationDelay;
	[SerializeField] bool manageLevelUp;
	[SerializeField] float levelUpDelay;
	[SerializeField] bool managePowerUp;
	[SerializeField] float powerUpDelay;
	
  public bool ManageAbilityActivation {
		get {
			return manageAbilityActivation;
		}
	}

	public float AbilityActivationDelay {
		get {
			return abilityActivationDelay;
		}
	}

	public bool ManageLevelUp {
		get {
			return manageLevelUp;
		}
	}

	public float LevelUpDelay {
		get {
			return levelUpDelay;
		}
	}


	public bool ManagePowerUp {
		get {
			return managePowerUp;
		}
	}

	public float PowerUpDelay {
		get {
			return powerUpDelay;
		}
	}
	
	/// <summary>
	/// Pending contexts of all three kinds, created on first use.
	/// </summary>
	List<CPUActivationContext> abilityContexts;

	/// <summary>
	/// Actors whose cooldown events were joined, kept so they can be left on reset independently of
	/// the block subscriptions.
	/// </summary>
	List<Actor> subscribedActors = new List<Actor>();

	public List<CPUActivationContext> AbilityContexts {
		get {
			return abilityContexts ?? (abilityContexts = new List<CPUActivationContext>());
		}
	}

	public void Update ()
	{
		// The loop runs over a copy because a context that fires removes itself from
		// AbilityContexts during the loop, and enumerating the live list would then throw. For
		// example, a 0.5 delay with 0.2 s frames fires on the third frame, at 0.6.
		List<CPUActivationContext> abilityContextsCopy = new List<CPUActivationContext>(AbilityContexts);
		foreach (CPUActivationContext context in abilityContextsCopy) {
			context.TimeElapsed += Time.deltaTime;
		}
	}

	#region Input Coordinator Implementation

	public override void BeginInput ()
	{
		base.BeginInput();

		BeginListeningToTurretBlocksEvents();
	}

	public override void ResetInput ()
	{
		base.ResetInput();
		
		EndListeningToTurretBlocksEvents();

		// After clearing, any context still held elsewhere fails the Contains check in the Use
		// methods.
		AbilityContexts.Clear();
	}

	void BeginListeningToTurretBlocksEvents ()
	{
		Turret turret = null;

		// Without a controller or a turret, nothing is subscribed.
		if (InputController == null || (turret = InputController.Turret) == null) {
			return;
		}

		BeginListeningToPowerUpEventsIfNeeded(turret);
		BeginListeningToLevelUpEventsIfNeeded(turret);
		BeginListeningToAbilityActivationEventsIfNeeded(turret);
	}

	void BeginListeningToPowerUpEventsIfNeeded (Turret turret)
	{
		if (ManagePowerUp) {
			turret.ActivatedCollectibleDismissed += ActivatedCollectibleWasDismissed;
		}
	}

	void BeginListeningToLevelUpEventsIfNeeded (Turret turret)
	{
		if (ManageLevelUp) {
			foreach (Block block in turret.SortedBlocks) {
				block.BlockIsLevelable += BlockIsNowLevelable;
			}
		}
	}

	void BeginListeningToAbilityActivationEventsIfNeeded (Turret turret ) 
	{
		if (ManageAbilityActivation) {
			foreach (Block block in turret.SortedBlocks) {
				block.ActorAdded += ActorWasAdded;
				block.ActorRemoved += ActorWasRemoved;

				block.AbilityCooldownExpired += AbilityCooldownDidExpire;
			}
		}
	}

	void EndListeningToTurretBlocksEvents ()
	{
		foreach (Actor actor in subscribedActors) {
			actor.AbilityCooldownExpired -= AbilityCooldownDidExpire;
		}
		subscribedActors.Clear();

		Turret turret = null;

		if (InputController == null || (turret = InputController.Turret) == null) {
			return;
		}

		// Every handler is removed regardless of the Manage flags; removing a handler that was
		// never added has no effect.
		turret.ActivatedCollectibleDismissed -= ActivatedCollectibleWasDismissed;

		foreach (Block block in turret.SortedBlocks) {
			block.ActorAdded -= ActorWasAdded;
			block.ActorRemoved -= ActorWasRemoved;

			block.AbilityCooldownExpired -= AbilityCooldownDidExpire;
			
			block.BlockIsLevelable -= BlockIsNowLevelable;
		}
	}

	void ActorWasAdded (ICombatZone zone, Actor actor)
	{
		actor.AbilityCooldownExpired += AbilityCooldownDidExpire;
		subscribedActors.Add(actor);
	}

	void ActorWasRemoved (ICombatZone zone, Actor actor)
	{
		actor.AbilityCooldownExpired -= AbilityCooldownDidExpire;
		subscribedActors.Remove(actor);
	}

	void AbilityCooldownDidExpire (Actor actor, AbilityCooldownContext context)
	{
		// Abilities that have their own cooldown expiration handler are left to it. The same
		// method handles both block and actor cooldown events.
		if (actor == null || context == null || context.Ability.CooldownExpirationHandler != null) {
			return;
		}

        CPUAbilityActivationContext abilityContext = new CPUAbilityActivationContext(this, actor, context.Ability, AbilityActivationDelay);
        AbilityContexts.Add(abilityContext);
	}

	void BlockIsNowLevelable (Block block)
	{
		if (block == null) {
			return;
		}

		CPULevelUpActivationContext abilityContext = new CPULevelUpActivationContext(this, block, LevelUpDelay);
		AbilityContexts.Add(abilityContext);
	}

	void ActivatedCollectibleWasDismissed (Turret turret)
	{
		if (turret == null) {
			return;
		}

		CPUPowerUpActivationContext abilityContext = new CPUPowerUpActivationContext(this, turret, PowerUpDelay);
		AbilityContexts.Add(abilityContext);
	}

	public void UseAbility (CPUAbilityActivationContext abilityContext, Actor actor, Ability ability)
	{
		// The Contains check rejects contexts discarded by ResetInput or already consumed, so each
		// queued action runs at most once.
		if (abilityContext == null || !AbilityContexts.Contains(abilityContext) || actor == null || ability == null) {
			return;
		}

		// InputController must be set at this point, since this call is not guarded.
		InputController.UseAbility(actor, ability);

		AbilityContexts.Remove(abilityContext);
	}

	public void LevelUpBlock (CPULevelUpActivationContext abilityContext, Block block)
	{
		if (abilityContext == null || !AbilityContexts.Contains(abilityContext) || block == null) {
			return;
		}

		InputController.LevelUpBlock(block);

		AbilityContexts.Remove(abilityContext);
	}

	public void UsePowerUp (CPUPowerUpActivationContext abilityContext, Turret turret)
	{
		if (abilityContext == null || !AbilityContexts.Contains(abilityContext) || turret == null) {
			return;
		}

		InputController.UsePowerUp(turret);

		AbilityContexts.Remove(abilityContext);
	}
	
	#endregion

}
