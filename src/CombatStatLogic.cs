/*
 * Component that sits beside a CombatStat and, when gameplay begins, visits the actor to install
 * event hooks that suit its kind. BeginGameplay passes itself to actor.Accept, and each Visit
 * overload forwards to a virtual BeginListening hook for that actor kind. The Block, Unit and
 * Collectible hooks fall back to the combat-actor hook, which in turn falls back to the plain
 * actor hook. A subclass that overrides only the combat-actor level therefore still runs for all
 * three more specific kinds. ApplyStat and EndGameplay are empty hooks for subclasses.
 */
using UnityEngine;

[RequireComponent(typeof(CombatStat))]
public class CombatStatLogic : MonoBehaviour, IFoundationVisitor
{
	private CombatStat stat;

	#region Properties

	public CombatStat Stat
	{
		// Looks up the CombatStat on the first call and caches it; RequireComponent makes Unity
		// add one to the same object.
		get { return stat ?? (stat = GetComponent<CombatStat>()); }
	}

	#endregion

	#region Methods

	public virtual void ApplyStat(Actor actor, FloatLinearAttribute attribute) { }

	public virtual void BeginGameplay(Actor actor)
	{
		if (actor == null)
		{
			return;
		}
		actor.Accept(this);
	}

	public virtual void EndGameplay(Actor actor) { }
	#endregion

	#region IFoundationVisitor implementation
	
	public void Visit(Actor actor)
	{
		if (actor == null)
		{
			return;
		}
		BeginListeningToActorEvents(actor);
	}

	public virtual void BeginListeningToActorEvents(Actor actor) { }
	
	public void Visit(CombatActor actor)
	{
		if (actor == null)
		{
			return;
		}
		BeginListeningToCombatActorEvents(actor);
	}
	
	/// <summary>
	/// Subclasses that override this should call base so the plain actor hook still runs.
	/// </summary>
	public virtual void BeginListeningToCombatActorEvents(CombatActor actor)
	{
		BeginListeningToActorEvents(actor);
	}
	
	public void Visit(Block block)
	{
		if (block == null)
		{
			return;
		}
		BeginListeningToBlockEvents(block);
	}
	
	public virtual void BeginListeningToBlockEvents(Block block)
	{
		BeginListeningToCombatActorEvents(block);
	}
	
	public void Visit(Unit unit)
	{
		if (unit == null)
		{
			return;
		}
		BeginListeningToUnitEvents(unit);
	}
	
	public virtual void BeginListeningToUnitEvents(Unit unit)
	{
		BeginListeningToCombatActorEvents(unit);
	}

	public void Visit(Collectible collectible)
	{
		if (collectible == null)
		{
			return;
		}
		BeginListeningToCollectibleEvents(collectible);
	}

	public virtual void BeginListeningToCollectibleEvents(Collectible collectible)
	{
		BeginListeningToCombatActorEvents(collectible);
	}

	/// <summary>
	/// The ability effect visits install nothing.
	/// </summary>
	public void Visit(AbilityEffect effect) { }

	public void Visit(UnitAttackEffect effect) { }

	public void Visit(UnitCreationEffect effect) { }

	public void Visit(UnitHealingEffect effect) { }

	#endregion
}
