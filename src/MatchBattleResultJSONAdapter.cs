/// <summary>
/// Converts a GameNetworkBattleResult to and from a flat JSON object holding the outcome as its
/// enum integer, a valor point reward and a local-battle flag. This adapter writes and checks no
/// hash. MatchParticipantDataJSONAdapter writes these objects into its battle results array before
/// it adds its own hash.
/// </summary>
public class MatchBattleResultJSONAdapter : SerializationAdapter<GameNetworkBattleResult, JSONObject>
{
    public const string BattleOutcomeKey = "BattleOutcome";
    public const string ValorPointRewardKey = "ValorPointReward";
    public const string IsLocalBattleKey = "IsLocalBattle";

    public override GameNetworkBattleResult GetModel(JSONObject representation)
    {
        if (representation == null)
            return null;
        GameNetworkBattleResult battleResult = new GameNetworkBattleResult();
        JSONObject battleOutcomeJson = representation.GetField(BattleOutcomeKey);
        if (battleOutcomeJson != null)
        {
            int battleOutcome;
            // The float is rounded to an int and kept only if the Outcome enum defines that value.
            // Otherwise BattleOutcome keeps its constructor default; for example, 99 is ignored
            // unless an Outcome member has that value.
            if (System.Enum.IsDefined(typeof(GameNetworkBattleResult.Outcome), battleOutcome = System.Convert.ToInt32(battleOutcomeJson.f)))
            {
                battleResult.BattleOutcome = (GameNetworkBattleResult.Outcome)battleOutcome;
            }
        }
        JSONObject valorPointRewardJson = representation.GetField(ValorPointRewardKey);
        if (valorPointRewardJson != null)
        {
            battleResult.ValorPointReward = System.Convert.ToInt32(valorPointRewardJson.f);
        }
        JSONObject isLocalBattleJson = representation.GetField(IsLocalBattleKey);
        if (isLocalBattleJson != null)
        {
            battleResult.IsLocalBattle = isLocalBattleJson.b;
        }
        return battleResult;
    }

    public override JSONObject GetRepresentation(GameNetworkBattleResult model)
    {
        if (model == null)
            return null;
        JSONObject representation = new JSONObject();
        representation.AddField(BattleOutcomeKey, (int)model.BattleOutcome);
        representation.AddField(ValorPointRewardKey, model.ValorPointReward);
        representation.AddField(IsLocalBattleKey, model.IsLocalBattle);
        return representation;
    }
}
