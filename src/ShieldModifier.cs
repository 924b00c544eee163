/*
 * Timed modifier that grants a damage-absorbing shield, sized from a base amount adjusted by the
 * owner's and target's combat stats. Its context reads GetActualAmount once, when it begins.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShieldModifier: TimedModifier
{
	[SerializeField] float amount;
	[SerializeField] List<CombatStat> ownerBasedAmountStats;
	[SerializeField] List<CombatStat> targetBasedAmountStats;

	public float Amount { get { return amount; } }
	public List<CombatStat> OwnerBasedAmountStats { get { return ownerBasedAmountStats; } }
	public List<CombatStat> TargetBasedAmountStats { get { return targetBasedAmountStats; } }

	/// <summary>
	/// Owner stats are applied before target stats on one fresh attribute, and its composite value
	/// is returned; how each stat changes it is defined by CombatStatUtils.
	/// </summary>
	public float GetActualAmount(Actor owner, Actor target) {
		FloatLinearAttribute amountAttribute = new FloatLinearAttribute (Amount);
		CombatStatUtils.SetupAttribute (amountAttribute, owner, OwnerBasedAmountStats);
		CombatStatUtils.SetupAttribute (amountAttribute, target, TargetBasedAmountStats);
		return amountAttribute.CompositeValue;
	}

	public override bool IsNegative { get { return false; } }

	public override ModifierContext CreateContext () {
		return new ShieldModifierContext () { ShieldModifier = this };
	}
}
