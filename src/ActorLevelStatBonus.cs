using UnityEngine;

/// <summary>
/// Actor level stat bonus.
/// Applies a linear modifier to a given stat of the given actor.
/// </summary>

public class ActorLevelStatBonus : ActorLevelBonus
{
	[SerializeField]
	private float bonus;

	#region Properties

	public float Bonus
	{
		get { return bonus; }
	}

	#endregion
	
	#region IApplyAttribute implementation
	
	public override void Apply(Actor actor, ActorLevelConfig levelConfig)
	{
		CombatStat stat;
		// The stat is looked up by this asset's own name, so the bonus only lands on a stat whose
		// name matches; otherwise nothing is applied.
		if (actor == null || levelConfig == null || (stat = actor.GetStat(name)) == null)
		{
			return;
		}
		// The offset key combines the level config name and this bonus name, so re-applying the
		// same level replaces its entry instead of stacking a second one.
		stat.Amount.SetOffset(GetOffsetName(levelConfig), Bonus);
	}

	private string GetOffsetName(ActorLevelConfig levelConfig)
	{
		return levelConfig.name + " " + name;
	}
	#endregion
	
	#region IValueSimulator implementation
	
	/// <summary>
	/// Adds the flat bonus, e.g. 10 with a bonus of 5 gives 15.
	/// </summary>
	public override float Simulate(float value)
	{
		return value + Bonus;
	}
	
	#endregion
}
