/// <summary>
/// Carries one battle's outcome, valor point reward and whether the battle was local.
/// </summary>
public class GameNetworkBattleResult
{
    public enum Outcome
    {
        None,
        Won,
        Lost,
        Quit
    }
    public Outcome BattleOutcome{ get; set; }
    public int ValorPointReward { get; set; }
    public bool IsLocalBattle { get; set; }
}
