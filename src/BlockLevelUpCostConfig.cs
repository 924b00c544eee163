/*
 * Computes the gold cost of a block's next level. The raw cost grows by BaseCost plus level times
 * PerLevelCost at each step, then listeners may adjust it, and the result is floored.
 */
using UnityEngine;

public class BlockLevelUpCostConfig : MonoBehaviour
{
	[SerializeField]
	private int baseCost;
	public int BaseCost { get { return baseCost; } }
	[SerializeField]
	private int perLevelCost;
	public int PerLevelCost { get { return perLevelCost; } }
	
	public int GetCost(Block block)
	{
		if (block == null)
			return 0;
		
		float cost = GetCost(block.Level + 1);
		FloatLinearAttribute levelUpCostAttribute = new FloatLinearAttribute(cost);
		block.LevelUpCostComputationIncoming(levelUpCostAttribute);
		return Mathf.FloorToInt(levelUpCostAttribute.CompositeValue);
	}
	
	public int GetCost(int level)
	{
		if (level == 0)
			return 0;
		
		// For example, with BaseCost 10 and PerLevelCost 5: level 1 costs 15, and level 2 costs 15
		// + 10 + 10 = 35.
		return GetCost(level - 1) + BaseCost + level * PerLevelCost;
	}
}
