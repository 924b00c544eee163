/*
 * Random targeting that accepts only targets whose current toughness is below their full
 * toughness.
 */
using UnityEngine;

public class RandomDamagedTargetingPolicy : RandomTargetingPolicy
{
	#region Methods
	
	public override bool IsTargetValid(CombatActor target)
	{
		return base.IsTargetValid(target) && target.CurrentToughness < target.Toughness;
	}
	#endregion
}
