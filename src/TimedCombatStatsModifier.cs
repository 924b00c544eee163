/*
 * Timed modifier that offsets one named combat stat on the target, with its settings read from a
 * CombatStatModifierConfig. Its context scales Amount by the owner's "Total Amount" stat.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimedCombatStatsModifier : TimedModifier {

    [SerializeField]
    CombatStatModifierConfig config;

    #region Public API

	/// <summary>
	/// Negative when the configured amount lowers the stat.
	/// </summary>
	public override bool IsNegative { get { return Amount < 0.0f; } }

    public string StatName { get { return Config.StatName; } }

    public float Amount { get { return Config.Amount; } }

    public List<CombatStat> OwnerBasedAmountStats { get { return Config.OwnerBasedAmountStats; } }

    public List<CombatStat> TargetBasedAmountStats { get { return Config.TargetBasedAmountStats; } }

    /// <summary>
    /// Combines the object name with the config's stacking id; the context keeps the exact result
    /// it used.
    /// </summary>
    public string AttributeName { get { return name + Config.GetStackingId(); } }

    public CombatStatModifierConfig Config { get { return config; } }

	public override ModifierContext CreateContext () {
		return new TimedCombatStatsModifierContext () { CombatStatsModifier = this };
	}

	#endregion

}
