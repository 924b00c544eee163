/*
 * Modifier whose settings all come from a CombatStatModifierConfig, and which creates
 * CombatStatsModifierContext instances to apply them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclass of <see cref="Modifier"/> that affects combat stats.
/// </summary>
public class CombatStatsModifier : Modifier
{
	[SerializeField] private CombatStatModifierConfig config;

	/// <summary>
	/// Counts as negative only when it lowers the stat.
	/// </summary>
	public override bool IsNegative { get { return Amount < 0f; } }

	public string StatName { get { return Config.StatName; } }

	public float Amount { get { return Config.Amount; } }

    public List<CombatStat> OwnerBasedAmountStats { get { return Config.OwnerBasedAmountStats; } }

    public List<CombatStat> TargetBasedAmountStats { get { return Config.TargetBasedAmountStats; } }

	/// <summary>
	/// The object's name plus the stacking id, so with stacking enabled every read yields a
	/// different name.
	/// </summary>
	public string AttributeName { get { return name + Config.GetStackingId(); } }

	public CombatStatModifierConfig Config { get { return config; } }

	public override ModifierContext CreateContext()
	{
		return new CombatStatsModifierContext { Modifier = this };
	}
}
