/*
 * Targeting policy that returns the SelfCombatActor of the source's zone as the single target,
 * falling back to the base null result when the source or its zone is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelfZoneTargetingPolicy : TargetingPolicy {
	#region Methods
	
	public override List<CombatActor> GetTargets(CombatActor source) {
		if (source == null || source.Zone == null) {
			return base.GetTargets (source);
		}
		List<CombatActor> targets = new List<CombatActor> ();
		targets.Add (source.Zone.SelfCombatActor);
		return targets;
	}
	#endregion
}
