/*
 * Targeting policy that returns a fixed list of targets set in the inspector or through Targets,
 * whatever the source.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneSetTargetTargetingPolicy : TargetingPolicy
{
	[SerializeField]
	private List<CombatActor> targets;
	
	#region Properties
	
	public List<CombatActor> Targets
	{
		get { return targets; }
		set { targets = value; }
	}
	
	#endregion
	
	#region Methods
	
	public override List<CombatActor> GetTargets(CombatActor source)
	{
		if (source == null || Targets == null)
		{
			return base.GetTargets(source);
		}
		// A copy is returned, so a caller that changes the result leaves the configured list as it
		// was.
		return new List<CombatActor>(Targets);
	}
	#endregion
}
