/*
 * Targeting policy that returns the source's auto target as the single target, provided it passes
 * the HasTraits check for the required traits.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoTargetingPolicy : TargetingPolicy
{
	[SerializeField]
	private List<Actor.Trait> requiredTraits;

	#region Properties

	public List<Actor.Trait> RequiredTraits
	{
		get { return requiredTraits; }
	}

	#endregion
	
	#region Methods
	
	public override List<CombatActor> GetTargets(CombatActor source)
	{
		CombatActor autoTarget;
		// With no source or no auto target it defers to the base, which returns null; a target
		// that fails the trait check yields an empty list instead.
		if (source == null || (autoTarget = source.AutoTarget) == null)
		{
			return base.GetTargets(source);
		}
		List<CombatActor> targets = new List<CombatActor>();
		if (autoTarget.HasTraits(RequiredTraits))
		{
			targets.Add(source.AutoTarget);
		}
		return targets;
	}
	#endregion
}
