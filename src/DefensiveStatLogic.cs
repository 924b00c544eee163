/*
 * Stat logic that subscribes to a combat actor's WillTakeDamage event and has its CombatStat
 * modify the incoming damage attribute. The subscription is made through the CombatStatLogic
 * visitor hooks when gameplay begins.
 */
using UnityEngine;

public class DefensiveStatLogic : CombatStatLogic
{
	#region Methods
	
	public override void ApplyStat(Actor actor, FloatLinearAttribute attribute)
	{
		base.ApplyStat(actor, attribute);
		HandleApply(actor, attribute);
	}
	
	private void HandleApply(Actor actor, FloatLinearAttribute attribute)
	{
		if (actor == null || attribute == null || Stat == null)
		{
			return;
		}
		Stat.Apply(actor, attribute);
	}
	#endregion
	
	#region IFoundationVisitor implementation
	
	public override void BeginListeningToCombatActorEvents(CombatActor actor)
	{
		base.BeginListeningToCombatActorEvents(actor);
		HandleBeginListeningToCombatActorEvents(actor);
	}
	
	private void HandleBeginListeningToCombatActorEvents(CombatActor actor)
	{
		if (actor == null)
		{
			return;
		}
		// Using the combat-actor hook means blocks, units and collectibles all get this
		// subscription.
		actor.WillTakeDamage += ActorWillTakeDamage;
	}
	
	/// <summary>
	/// The stat writes its offset or factor into the damage attribute itself, so it is part of the
	/// damage when the handler returns.
	/// </summary>
	public void ActorWillTakeDamage(CombatActor actor, FloatLinearAttribute damage)
	{
		ApplyStat(actor, damage);
	}
	#endregion
}
