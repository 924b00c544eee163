/*
 * Computes the gold paid for defeating a combat actor. GetReward stores a fresh CombatGoldContext
 * in a field and lets the target accept this visitor, so the Block or Unit overload adds a base
 * plus a per-level amount to it. It passes the context to the recipient, then scales the total by
 * the target's turret level factor and rounds down. The other Visit overloads add nothing.
 */
using UnityEngine;

/// <summary>
/// Subclass of <see cref="MonoBehaviour"/> that contains gold reward amounts related to combat.
/// </summary>
public class CombatGoldConfig : MonoBehaviour, IFoundationVisitor
{
	[SerializeField] private int unitBaseReward;

	[SerializeField] private int unitPerLevelReward;

	[SerializeField] private int blockBaseReward;

	[SerializeField] private int blockPerLevelReward;

	[SerializeField] private int turretLevelFactorDenominator;

	public int UnitBaseReward { get { return unitBaseReward; } }

	public int UnitPerLevelReward { get { return unitPerLevelReward; } }

	public int BlockBaseReward { get { return blockBaseReward; } }

	public int BlockPerLevelReward { get { return blockPerLevelReward; } }

	public int TurretLevelFactorDenominator { get { return turretLevelFactorDenominator; } }

	private CombatGoldContext context;

	public int GetReward(CombatActor recipient, CombatActor target)
	{
		if (target == null)
		{
			return 0;
		}

		context = new CombatGoldContext();
		target.Accept(this);
		recipient.GoldRewardIncoming(context);
		float turretLevelFactor = GetTurretLevelFactor(target.ContainerTurret);
		return context == null ? 0 : Mathf.FloorToInt(context.Amount * turretLevelFactor);
	}

	private float GetTurretLevelFactor(Turret turret)
	{
		Turret enemyTurret;
		if (turret == null || (enemyTurret = turret.EnemyTurret) == null)
		{
			return 1f;
		}

		// The cast avoids integer division: turret BlockLevel 5, enemy 3 and denominator 10 give 1
		// + 2/13 ≈ 1.154, so 100 gold becomes 115.
		return 1f + (float)(turret.BlockLevel - enemyTurret.BlockLevel) / (TurretLevelFactorDenominator + enemyTurret.BlockLevel);
	}

	public void Visit(Actor actor)
	{
	}

	public void Visit(CombatActor actor)
	{
	}

	public void Visit(Block block)
	{
		if (block == null || context == null)
		{
			return;
		}

		context.Amount += BlockBaseReward + block.Level * BlockPerLevelReward;
	}

	public void Visit(Unit unit)
	{
		if (unit == null || context == null)
		{
			return;
		}

		// With base 10 and 5 per level, a level 3 unit adds 10 + 15 = 25.
		context.Amount += UnitBaseReward + unit.Level * UnitPerLevelReward;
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
}
