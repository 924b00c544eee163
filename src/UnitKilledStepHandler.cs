/*
 * Completes the tutorial step when a unit that is not in combat is removed from any block of the
 * enemy turret. Removals are routed through the visitor overloads so that only the Unit overload
 * acts. Every other overload is empty, so the removal of any other kind of actor is ignored.
 */
using UnityEngine;

public class UnitKilledStepHandler : StepHandler, IFoundationVisitor
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.EnemyTurret == null)
		{
			return;
		}
		foreach (Block block in StepController.EnemyTurret.SortedBlocks)
		{
			block.ActorRemoved += ActorWasRemoved;
		}
	}

	private void ActorWasRemoved(ICombatZone zone, Actor actor)
	{
		if (zone == null || actor == null)
		{
			return;
		}
		actor.Accept(this);
	}

	#region IFoundationVisitor implementation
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
		if (unit == null || unit.IsInCombat == true)
		{
			return;
		}
		// Unsubscribes from every enemy block before completing, so further removals cannot
		// complete the step again.
		foreach (Block block in StepController.EnemyTurret.SortedBlocks)
		{
			block.ActorRemoved -= ActorWasRemoved;
		}
		CompleteHandler();
	}

	public void Visit(Collectible collectible)
	{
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
	#endregion
}
