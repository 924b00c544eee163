/*
 * For the modifier's duration, adds an offset to a named stat on the target, sized by the
 * configured amount times the owner's "Total Amount" stat. End and Cancel zero that offset and
 * replace the owner's Total Amount with a fresh attribute of 0. Both of those run before the base
 * call.
 */
using UnityEngine;

public class TimedCombatStatsModifierContext : TimedModifierContext
{
    const string TotalAmountStatName = "Total Amount";

	float statModifierMultiplicator;
	// A stacking modifier's AttributeName is new on every read, so the name the offset was set
	// under is kept for the reset.
	string attributeName;

	#region Constructor

	public TimedCombatStatsModifierContext() { }

	#endregion

	#region Public API

	public TimedCombatStatsModifier CombatStatsModifier { get { return TimedModifier as TimedCombatStatsModifier; } set { TimedModifier = value; } }

	public override Modifier Modifier { get { return CombatStatsModifier; } set { base.Modifier = value; } }

	public float StatModifierMultiplicator { get { return statModifierMultiplicator; } set { statModifierMultiplicator = value; } }

	#endregion

	#region TimedModifierContext

    public override void BeginModification (Actor runner)
    {
		base.BeginModification (runner);

        // Owner and Target are used without null checks, so both must be assigned before Begin;
        // the base timing setup runs first.
        CombatStat totalAmountStat = Owner.GetStat(TotalAmountStatName);
        // A missing Total Amount stat, an empty stat name or a zero amount skips the offset
        // entirely.
        if (totalAmountStat == null || string.IsNullOrEmpty(CombatStatsModifier.StatName) || CombatStatsModifier.Amount == 0.0f) {
            return;
        }

        StatModifierMultiplicator = totalAmountStat.Amount.CompositeValue;

        // Get Stat by name on target
        CombatStat fetchedStat = Target.GetStat(CombatStatsModifier.StatName);
        if (fetchedStat == null) {
            return;
        }

        // Setup offset
        float amountForOffset = CombatStatsModifier.Amount * StatModifierMultiplicator;
        // The assignment inside the call stores the exact key used, for ResetCombatStatAmount.
        fetchedStat.Amount.SetOffset(attributeName = CombatStatsModifier.AttributeName, amountForOffset);
    }

    public override void EndModification (Actor runner)
    {
        ResetCombatStatAmount(runner);
		base.EndModification (runner);
    }

    public override void CancelModification (Actor runner)
    {
        ResetCombatStatAmount(runner);
        base.CancelModification (runner);
    }

    void ResetCombatStatAmount(Actor runner) {
        CombatStat totalAmountStat = Owner.GetStat(TotalAmountStatName);
        // Same guard as Begin, so a context that skipped its offset for these reasons also skips
        // the reset.
        if (totalAmountStat == null || string.IsNullOrEmpty(CombatStatsModifier.StatName) || CombatStatsModifier.Amount == 0.0f) {
            return;
        }

        // Replaces the owner's Total Amount with a new attribute based at 0, rather than changing
        // the existing one.
        FloatLinearAttribute resetValue = new FloatLinearAttribute(0.0f);
        totalAmountStat.Amount = resetValue;        

        // Get Stat by name on target
        CombatStat fetchedStat = Target.GetStat(CombatStatsModifier.StatName);
        if (fetchedStat == null) {
            return;
        }
        // Zeroes the offset under the stored key rather than reading AttributeName again.
        fetchedStat.Amount.SetOffset(attributeName, 0.0f);
    }

	#endregion

}
