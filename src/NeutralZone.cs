/*
 * Combat zone that holds actors with no team, floor or targeting of its own. Actors added while an
 * AbilityActivationCoordinator is set are bound to this zone and started at once; otherwise
 * BeginGameplay binds and starts them later. Removal ends an actor's gameplay, reparents it under
 * the graveyard transform and raises ActorRemoved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NeutralZone: MonoBehaviour, ICombatZone
{
	[SerializeField] Transform graveyardContainerTransform;

	List<Actor> actors;
	AbilityActivationCoordinator abilityActivationCoordinator;

	public event Action<ICombatZone, Actor> ActorAdded;
	public event Action<ICombatZone, Actor> ActorRemoved;

	#region Public API

	/// <summary>
	/// Created on first read, so callers never see null.
	/// </summary>
	public List<Actor> Actors { get { return actors ?? (actors = new List<Actor> ()); } }
	public AbilityActivationCoordinator AbilityActivationCoordinator {
		get {
			return abilityActivationCoordinator;
		}
		set {
			abilityActivationCoordinator = value;
		}
	}

	#endregion

	#region ICombatZone

	public int FloorIndex { get { return 0; } }

	public CombatActor SelfCombatActor { get { return null; } }

	public GameObject GameObject { get { return gameObject; } }

	public Team Team { get { return null; } }

	public Turret ContainerTurret { get { return null; } }

	/// <summary>
	/// Reparents even without a coordinator, in which case the actor stays unbound until
	/// BeginGameplay. Duplicates are not checked, so adding an actor twice lists it twice.
	/// </summary>
	public void AddActor (Actor actor) {
		Actors.Add (actor);
		actor.transform.parent = transform;

		if (AbilityActivationCoordinator != null) {
			actor.Zone = this;
			actor.AbilityActivationCoordinator = AbilityActivationCoordinator;
			actor.BeginGameplay ();
		}

		EventUtilities.Notify (ActorAdded, this, actor);
	}

	public void RemoveActor (Actor actor) {
		// Actors not in the list are ignored, so a second removal does nothing and raises no
		// event.
		if (!Actors.Contains (actor)) {
			return;
		}
		// Gameplay ends before reparenting and before the list changes, so the actor is still in
		// Actors during EndGameplay.
		actor.EndGameplay ();
		actor.transform.parent = GraveyardContainerTransform;

		Actors.Remove (actor);

		EventUtilities.Notify (ActorRemoved, this, actor);
	}

	public CombatActor GetAutoTarget (CombatActor attacker) {
		// Is supposed to return null for all situations for this zone type
		return null;
	}

	public List<CombatActor> GetAlliedTargets () {
		// Is supposed to return null for all situations for this zone type
		return null;
	}

	public List<CombatActor> GetOpposingTargets () {
		// Is supposed to return null for all situations for this zone type
		return null;
	}

	public List<CombatActor> GetNeutralTargets () {
		// Is supposed to return all combat actors for this zone type
		return GetCombatActors();
	}

	public List<CombatActor> GetCombatActors () {
		// Builds a new list on each call, keeping only actors that are CombatActors; an empty zone
		// gives an empty list, not null.
		List<CombatActor> combatActors = new List<CombatActor> ();
		foreach (Actor actor in Actors) {
			CombatActor combatActor = actor as CombatActor;
			if (combatActor != null) {
				combatActors.Add (combatActor);
			}
		}
		return combatActors;
	}

	/// <summary>
	/// Returns the zone's own list, so a caller's changes to it change the zone.
	/// </summary>
	public List<Actor> GetNeutralActors () {
		return Actors;
	}

	public Transform GraveyardContainerTransform { get { return graveyardContainerTransform; } }

	/// <summary>
	/// Without a coordinator nothing happens, so actors are neither bound to the zone nor started.
	/// </summary>
	public void BeginGameplay () {
		if (AbilityActivationCoordinator == null) {
			return;
		}
		foreach (Actor actor in Actors) {
			actor.Zone = this;
			actor.AbilityActivationCoordinator = AbilityActivationCoordinator;
			actor.BeginGameplay ();
		}
	}

	/// <summary>
	/// Ends gameplay for each actor but keeps them in the list and under this transform.
	/// </summary>
	public void EndGameplay () {
		foreach (Actor actor in Actors) {
			actor.EndGameplay ();
		}
	}

	#endregion
}
