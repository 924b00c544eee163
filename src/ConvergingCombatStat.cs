using UnityEngine;

/// <summary>
/// Converging combat stat.
/// Applies a multiplier depending on the ratio of the combat attribute with another attribute.
/// ex: apply(damage) => this.Amount.CompositeValue / (this.Amount.CompositeValue + targetStat.Amount.CompositeValue)
/// </summary>

public class ConvergingCombatStat : CombatStat
{
	[SerializeField]
	private string statName;
	
	#region Properties
	
	public string StatName { get { return statName; } }
	
	#endregion
	#region Methods
	
	public override void Apply(Actor actor, FloatLinearAttribute attribute)
	{
		base.Apply(actor, attribute);
		HandleApply(actor, attribute);
	}
	
	private void HandleApply(Actor actor, FloatLinearAttribute attribute)
	{
		CombatStat stat;
		// The actor is not null-checked here; callers must pass a non-null actor.
		if (attribute == null || Amount == null || string.IsNullOrEmpty(StatName) || (stat = actor.GetStat(StatName)) == null)
		{
			return;
		}
		float statValue = stat.Amount.CompositeValue;
		float total = statValue + Amount.CompositeValue;
		// Ratio is Amount / (stat + Amount), e.g. Amount 30 against a stat of 70 gives 0.3; if
		// both are 0 no factor is applied.
		if (total == 0)
		{
			return;
		}
		float ratio = 1 - statValue / total;
		// Keyed by this stat's name, so re-applying replaces the previous factor instead of
		// compounding it.
		attribute.SetFactor(name, ratio);
	}
	#endregion
}
