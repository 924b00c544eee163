/*
 * A combat actor that is also a zone holding child actors. Adding an actor applies the turret's
 * and then the block's local modifiers, parents it under the block, notifies, and starts its
 * gameplay; removing one ends its gameplay and moves it under the graveyard container. Level
 * changes cascade to every held actor, and target queries are forwarded to the enclosing zone.
 * ContainerTurret must be set before actors are added or FloorIndex is read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Block : CombatActor, ICombatZone
{
	private List<Actor> actors;
	public List<Actor> Actors
	{
		get { return actors ?? (this.actors = new List<Actor>()); }
	}
	
	[SerializeField]
	private bool isBaseBlock;
	public bool IsBaseBlock { get { return isBaseBlock; } }
	
	private bool isLevelable = false;
	public bool IsLevelable
	{
		get
		{
			return isLevelable;
		}
		set
		{
			// BlockIsLevelable fires only on a false-to-true change, not when true is set again.
			if (!isLevelable && value)
				EventUtilities.Notify(BlockIsLevelable, this);
			
			isLevelable = value;
		}
	}
	
	[SerializeField]
	private List<Modifier> localModifiers;
	public List<Modifier> LocalModifiers
	{
		get { return localModifiers ?? (localModifiers = new List<Modifier>()); }
	}
	
	public GameObject GameObject
	{
		get { return this.gameObject; }
	}
	public Transform GraveyardContainerTransform
	{
		get { return Zone == null ? null : Zone.GraveyardContainerTransform; }
	}
	
	public event Action<ICombatZone, Actor> ActorAdded;
	public event Action<ICombatZone, Actor> ActorRemoved;
	public event Action<Block> BlockIsLevelable,
							   BlockLevelWasUpdated;
	public event Action<ICombatZone, CombatActor, CombatActor> ActorDefeatedTarget;
	public event Action<Block> BlockAddedToTurret;
	
	public Block Prefab { get; set; }
	
	public override int FloorIndex
	{
		// The floor is this block's index within its container turret.
		get { return this.ContainerTurret.GetBlockIndex(this); }
	}
	
	Turret ICombatZone.ContainerTurret
	{
		get { return this.ContainerTurret; }
	}
	Team ICombatZone.Team
	{
		get { return this.Team; }
	}
	public CombatActor SelfCombatActor
	{
		get { return this; }
	}
	
	public void AddActor(Actor actor)
	{
		if(actor == null)
			return;
		
		// Turret-wide modifiers go first, then block-local ones. All of this happens before the
		// actor joins Actors or gets its zone.
		AddModifiersToActor(ContainerTurret.LocalModifiers, actor);
		AddModifiersToActor(LocalModifiers, actor);
		
		Actors.Add(actor);
		actor.transform.parent = this.transform;
		
		EventUtilities.Notify(ActorAdded, this, actor);
		
		BeginActorGameplay(actor);
	}

	private void AddModifiersToActor(List<Modifier> modifiers, Actor actor)
	{
		foreach (Modifier modifier in modifiers)
			AddModifierToActor(modifier, actor);
	}

	private void AddModifierToActor(Modifier modifier, Actor actor)
	{
		// Each actor gets its own context. Target is null when the actor is not a CombatActor.
		ModifierContext modifierContext = modifier.CreateContext();
		modifierContext.Owner = actor;
		modifierContext.Target = actor as CombatActor;
		actor.AddModifierContext(modifierContext);
	}

	private void BeginActorGameplay(Actor actor)
	{
		if (actor == null)
			return;
		
		BeginListeningToActorEvents(actor);
		// Zone and coordinator must be set before BeginGameplay, which returns early without them.
		actor.Zone = this;
		actor.AbilityActivationCoordinator = this.AbilityActivationCoordinator;
		// Begins at level 0, then brings the new actor up to the block's level, so each level
		// config applies once.
		actor.BeginGameplay();
		actor.Level = Level;
	}

	public void RemoveActor(Actor actor)
	{
		if(!Actors.Contains(actor))
			return;
		
		// Gameplay ends first, which clears the actor's zone. With no enclosing zone, the
		// graveyard transform is null and the actor moves to the scene root.
		EndActorGameplay(actor);
		
		actor.transform.parent = GraveyardContainerTransform;
		Actors.Remove(actor);
		
		EventUtilities.Notify(ActorRemoved, this, actor);
	}
	
	private void EndActorGameplay(Actor actor)
	{
		if (actor == null)
			return;
		
		actor.EndGameplay();
		EndListeningToActorEvents(actor);
	}
	
	/// <summary>
	/// Held actors are stopped and unhooked but stay in Actors.
	/// </summary>
	public override void EndGameplay()
	{
		base.EndGameplay();
		
		foreach (Actor actor in Actors)
		{
			EndListeningToActorEvents(actor);
			actor.EndGameplay();
		}
	}
	
	public CombatActor GetAutoTarget(CombatActor attacker)
	{
		return Zone == null ? null : Zone.GetAutoTarget(this);
	}
	
	public List<CombatActor> GetAlliedTargets()
	{
		return Zone == null ? null : Zone.GetAlliedTargets();
	}
	
	public List<CombatActor> GetOpposingTargets()
	{
		return Zone == null ? null : Zone.GetOpposingTargets();
	}
	
	public List<CombatActor> GetNeutralTargets()
	{
		return Zone == null ? null : Zone.GetNeutralTargets();
	}
	
	public List<Actor> GetNeutralActors()
	{
		return Zone == null ? null : Zone.GetNeutralActors();
	}
	
	public List<CombatActor> GetCombatActors()
	{
		List<CombatActor> combatActors = new List<CombatActor>();
		foreach (Actor actor in Actors)
		{
			CombatActor combatActor = actor as CombatActor;
			if (combatActor != null)
				combatActors.Add(combatActor);
		}
		return combatActors;
	}
	
	public override ICombatZone UnitZone
	{
		get { return this; }
	}

	/// <summary>
	/// Returns the most recently added actor. An empty block returns itself, and a last actor that
	/// is not a CombatActor yields null.
	/// </summary>
	public CombatActor GetFrontLineActor()
	{
		int count = Actors.Count;
		return count <= 0 ? (CombatActor)this : Actors[count - 1] as CombatActor;
	}

	public override void LevelWasUpdated()
	{
		EventUtilities.Notify(BlockLevelWasUpdated, this);
		
		foreach (Actor actor in Actors)
			actor.Level = Level;
	}
	
	public void SendAddedEvent()
	{
		EventUtilities.Notify(BlockAddedToTurret, this);
	}
	
	private void BeginListeningToActorEvents(Actor actor)
	{
		CombatActor combatActor;
		if (actor == null || (combatActor = actor as CombatActor) == null)
			return;

		combatActor.DidDefeatTarget += ActorDidDefeatTarget;
	}

	public void ActorDidDefeatTarget(CombatActor actor, CombatActor target)
	{
		// Only defeats by actors still held in this block are forwarded.
		if (actor == null || target == null || !Actors.Contains(actor))
			return;
		
		EventUtilities.Notify(ActorDefeatedTarget, this, actor, target);
	}
	
	private void EndListeningToActorEvents(Actor actor)
	{
		CombatActor combatActor;
		if (actor == null || (combatActor = actor as CombatActor) == null)
			return;

		combatActor.DidDefeatTarget -= ActorDidDefeatTarget;
	}

	public override void Accept(IFoundationVisitor visitor)
	{
		if (visitor == null)
			return;
		
		visitor.Visit(this);
	}

	/// <summary>
	/// Stored for future actors and applied now to current ones. Unlike AddZoneModifier, it does
	/// not target the block itself.
	/// </summary>
	public void AddLocalModifier(Modifier modifier)
	{
		LocalModifiers.Add(modifier);
		
		foreach (Actor actor in Actors)
			AddModifierToActor(modifier, actor);
	}

	public void AddZoneModifier(Modifier localModifier)
	{
		// The modifier reaches the block and its current actors; it is not kept for later ones.
		ModifierContext modifierContext = localModifier.CreateContext();
		modifierContext.Owner = this;
		modifierContext.Target = this;
		AddModifierContext(modifierContext);
		
		foreach (Actor actor in Actors)
			AddModifierToActor(localModifier, actor);
	}
}
