/*
 * Helpers that let a single stat, or each stat in a list in order, modify an attribute for an
 * actor, skipping any null argument.
 */
using System.Collections.Generic;

public static class CombatStatUtils
{
	#region Methods
	
	public static void SetupAttribute(FloatLinearAttribute attribute, Actor actor, CombatStat stat)
	{
		if (attribute == null || actor == null || stat == null)
		{
			return;
		}
		stat.Apply(actor, attribute);
	}
	
	public static void SetupAttribute(FloatLinearAttribute attribute, Actor actor, List<CombatStat> stats)
	{
		if (attribute == null || actor == null || stats == null)
		{
			return;
		}
		foreach (CombatStat stat in stats)
		{
			// The single-stat overload skips null entries in the list.
			SetupAttribute(attribute, actor, stat);
		}
	}
	#endregion
}
