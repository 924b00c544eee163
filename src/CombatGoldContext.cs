/// <summary>
/// Running gold total built up during one CombatGoldConfig.GetReward call.
/// </summary>
public class CombatGoldContext
{
	public int Amount { get; set; }
}
