/*
 * Mirrors a NeutralZone's actors as child scene objects. Assigning NeutralZone unsubscribes from
 * the old zone and destroys its components, then subscribes to the new zone and runs every actor
 * already in it through the same path as ActorAdded. Actors dispatch themselves through the
 * visitor methods, and only a Collectible visit creates anything: the configured prefab is
 * instantiated, parented here and listed in ActorComponents. TransformsForActor is handed to every
 * listed component and handed again when replaced.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class NeutralZoneSceneComponent : MonoBehaviour, IFoundationVisitor
{
	NeutralZone neutralZone;
	List<ActorSceneComponent> actorComponents;
	Dictionary<Actor, Transform> transformsForActor;

	public NeutralZone NeutralZone {
		get { return neutralZone; }
		set {
			// Teardown must run while the old zone is still assigned, because it returns early
			// when NeutralZone is null.
			EndListeningToNeutralZoneEvents ();
			TeardownSubcomponents ();
			neutralZone = value;
			BeginListeningToNeutralZoneEvents ();
			SetupSubcomponents ();
		}
	}

	public List<ActorSceneComponent> ActorComponents {
		get { return actorComponents ?? (actorComponents = new List<ActorSceneComponent> ()); }
	}

	/// <summary>
	/// The setter first sets the map to null on every component and then gives each one the new
	/// map.
	/// </summary>
	public Dictionary<Actor, Transform> TransformsForActor { get { return transformsForActor; } set { RemoveActorsFromTransforms (); transformsForActor = value; AddActorsFromTransforms (); } }

	void BeginListeningToNeutralZoneEvents ()
	{
		if (NeutralZone == null) {
			return;
		}
		NeutralZone.ActorAdded += NeutralZoneActorAdded;
		NeutralZone.ActorRemoved += NeutralZoneActorRemoved;
	}

	public void NeutralZoneActorAdded (ICombatZone zone, Actor actor)
	{
		if (!IsValidZone(zone)) {
			return;
		}
		// Accept calls the Visit overload that matches the actor's runtime type.
		actor.Accept (this);
	}

	bool IsValidZone (ICombatZone zone)
	{
		return zone != null && zone.Equals (NeutralZone);
	}

	/// <summary>
	/// Removals need no work here, because collectible components remove themselves when their
	/// actor is dismissed.
	/// </summary>
	public void NeutralZoneActorRemoved (ICombatZone zone, Actor actor)
	{
	}

	void EndListeningToNeutralZoneEvents ()
	{
		if (NeutralZone == null) {
			return;
		}
		NeutralZone.ActorAdded -= NeutralZoneActorAdded;
		NeutralZone.ActorRemoved -= NeutralZoneActorRemoved;
	}

	void SetupSubcomponents()
	{
		if (NeutralZone == null) {
			return;
		}
		// Actors present before the zone was assigned are replayed as if they had just been added.
		foreach (var actor in NeutralZone.Actors) {
			NeutralZoneActorAdded (NeutralZone, actor);
		}
	}

	void TeardownSubcomponents()
	{
		if (NeutralZone == null) {
			return;
		}
		// Detached before Destroy; the list is cleared after the loop.
		foreach (var actorComponent in ActorComponents) {
			actorComponent.transform.parent = null;
			Destroy (actorComponent.gameObject);
		}
		ActorComponents.Clear ();
	}

	/// <summary>
	/// Only takes the component off the list; the caller destroys its object.
	/// </summary>
	public void RemoveActorComponent (ActorSceneComponent actorComponent)
	{
		if (actorComponent == null) {
			return;
		}
		ActorComponents.Remove (actorComponent);
	}

	public void Visit(Actor actor)
	{
	}

	public void Visit(CombatActor actor)
	{
	}
	
	public void Visit(Block block)
	{
	}
	
	public void Visit(Unit unit)
	{
	}

	public void Visit(Collectible collectible)
	{
		var collectibleSceneConfig = BattlefieldCollectibleSceneConfig.SharedConfig;
		CollectibleSceneConfig collectibleConfig;
		// Nothing is created when there is no shared config or no config for this collectible.
		if (collectible == null || collectibleSceneConfig == null || (collectibleConfig = collectibleSceneConfig.GetConfig (collectible)) == null) {
			return;
		}
		InstantiateCollectibleComponent (collectible, collectibleConfig);
	}

	void InstantiateCollectibleComponent (Collectible collectible, CollectibleSceneConfig collectibleConfig)
	{
		CollectibleSceneComponent newComponent;
		if (collectibleConfig == null || collectibleConfig.ElementComponent == null || (newComponent = Instantiate(collectibleConfig.ElementComponent)) == null) {
			return;
		}
		newComponent.name = collectibleConfig.ElementComponent.name;
		newComponent.transform.parent = transform;
		var newTransform = newComponent.transform;
		// The pose is reset after parenting, so the new object sits at this zone's origin.
		newTransform.localPosition = Vector3.zero;
		newTransform.localRotation = Quaternion.identity;
		// Setting Collectible subscribes the component to Dismissed, which it needs to clean
		// itself up later.
		newComponent.Collectible = collectible;
		ActorComponents.Add(newComponent);
		newComponent.NeutralZoneComponent = this;
		newComponent.TransformsForActor = TransformsForActor;
	}

	public void Visit(AbilityEffect effect)
	{
	}

	public void Visit(UnitAttackEffect effect)
	{
	}

	public void Visit(UnitCreationEffect effect)
	{
	}

	public void Visit(UnitHealingEffect effect)
	{
	}

	void RemoveActorsFromTransforms()
	{
		foreach (var component in ActorComponents) {
			component.TransformsForActor = null;
		}
	}

	void AddActorsFromTransforms()
	{
		foreach (var component in ActorComponents) {
			component.TransformsForActor = TransformsForActor;
		}
	}
}
