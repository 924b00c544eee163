/*
 * Modifier whose duration is adjusted per application by owner and target stats. Its context,
 * TimedModifierContext, calls GetActualDuration at begin and counts elapsed time against it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimedModifier: Modifier
{
	[SerializeField] float duration;
	[SerializeField] List<CombatStat> ownerBasedDurationStats;
	[SerializeField] List<CombatStat> targetBasedDurationStats;

	public float Duration { get { return duration; } }
	public List<CombatStat> OwnerBasedDurationStats { get { return ownerBasedDurationStats; } }
	public List<CombatStat> TargetBasedDurationStats { get { return targetBasedDurationStats; } }

	/// <summary>
	/// Builds a fresh attribute from the base duration on each call, applies owner stats and then
	/// target stats, and returns the composite. A result of 0 or less means the context never
	/// expires by time.
	/// </summary>
	public float GetActualDuration(Actor owner, Actor target) {
		FloatLinearAttribute durationAttribute = new FloatLinearAttribute (Duration);
		CombatStatUtils.SetupAttribute (durationAttribute, owner, OwnerBasedDurationStats);
		CombatStatUtils.SetupAttribute (durationAttribute, target, TargetBasedDurationStats);
		return durationAttribute.CompositeValue;
	}

	public override ModifierContext CreateContext () {
		return new TimedModifierContext () { TimedModifier = this };
	}

}
