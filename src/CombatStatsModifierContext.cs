/// <summary>
/// Subclass of <see cref="ModifierContext"/> that supports <see cref="CombatStatsModifier"/>.
/// </summary>
public class CombatStatsModifierContext : ModifierContext
{
	public CombatStatsModifier CombatStatsModifier { get { return Modifier as CombatStatsModifier; } }

	// A stacking modifier's AttributeName is new on every read, so the name the offset was set
	// under is kept for the reset.
	string attributeName;

	public override void BeginModification(Actor runner)
	{
		base.BeginModification(runner);

		if (CombatStatsModifier == null || string.IsNullOrEmpty(CombatStatsModifier.StatName) || CombatStatsModifier.Amount == 0f)
		{
			return;
		}

		CombatStat stat = Target.GetStat(CombatStatsModifier.StatName);
		if (stat == null)
		{
			return;
		}

		float modAmount = CombatStatsModifier.Amount;
		// The offset is keyed by AttributeName, so the same name must be used again when the
		// offset is reset.
		stat.Amount.SetOffset(attributeName = CombatStatsModifier.AttributeName, modAmount);
	}

	public override void EndModification(Actor runner)
	{
		ResetCombatStatAmount(runner);
		base.EndModification(runner);
	}

	public override void CancelModification(Actor runner)
	{
		ResetCombatStatAmount(runner);
		base.CancelModification(runner);
	}

	private void ResetCombatStatAmount(Actor runner)
	{
		if (CombatStatsModifier == null || string.IsNullOrEmpty(CombatStatsModifier.StatName) || CombatStatsModifier.Amount == 0f)
		{
			return;
		}

		CombatStat stat = Target.GetStat(CombatStatsModifier.StatName);
		if (stat == null)
		{
			return;
		}

		// Resets by setting the offset to zero under the same name rather than removing it.
		stat.Amount.SetOffset(attributeName, 0f);
	}
}
