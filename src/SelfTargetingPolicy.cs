/*
 * Targeting policy whose single target is the source itself; with no source it falls back to the
 * base null result.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelfTargetingPolicy : TargetingPolicy
{
	#region Methods
	
	public override List<CombatActor> GetTargets(CombatActor source)
	{
		if (source == null)
		{
			return base.GetTargets(source);
		}
		List<CombatActor> targets = new List<CombatActor>();
		targets.Add(source);
		return targets;
	}
	#endregion
}
