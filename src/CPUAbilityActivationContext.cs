/*
 * Pending CPU ability use that asks the coordinator to use the ability for its actor once
 * accumulated time reaches the delay.
 */
using UnityEngine;

public class CPUAbilityActivationContext : CPUActivationContext
{
	Actor actor;
	Ability ability;
	
	public CPUAbilityActivationContext (CPUTurretInputCoordinator coordinator, Actor actor, Ability ability, float delay) {
		this.Coordinator = coordinator;
		this.Actor = actor;
		this.Ability = ability;
		this.Timer = delay;
		this.timeElapsed = 0f;
	}
	
	public Actor Actor {
		get {
			return actor;
		}
		set {
			actor = value;
		}
	}

	public Ability Ability {
		get {
			return ability;
		}
		set {
			ability = value;
		}
	}

	public override void ActivateIfNeeded ()
	{
		base.ActivateIfNeeded();

		if (Actor == null || Ability == null || Coordinator == null) {
			return;
		}

		// This is checked on every time update, so it fires on the first update at or past the
		// delay and keeps firing until the coordinator drops the context.
		if (timeElapsed >= Timer) {
			Coordinator.UseAbility(this, Actor, Ability);
		}
	}
}
