/*
 * Converts a dictionary of match counts per category to and from a hashed JSON object with one
 * integer field each for the Story, Quickmatch and Multiplayer categories.
 * PlayerAccountJSONAdapter uses one instance for both completed and won match counts.
 */
using System.Collections.Generic;

public class MatchesStatisticsJSONAdapter : HashedSerializationAdapter<Dictionary<MatchConfig.MatchCategory, int>>
{
    public const string StoryStatisticKey = "storyStatistic";
    public const string QuickmatchStatisticKey = "quickmatchStatistic";
    public const string MultiplayerStatisticKey = "multiplayerStatistic";

    public override string HashDefaultValue
    {
        get { return "fada7c11-1e2e-49ad-b419-00815090dfc7"; }
    }

    public override Dictionary<MatchConfig.MatchCategory, int> GetModel(JSONObject representation)
    {
        if ((representation == null) || !IsHashValid(representation))
            return null;
        Dictionary<MatchConfig.MatchCategory, int> statistics = new Dictionary<MatchConfig.MatchCategory, int>();
        JSONObject storyStatisticJson = representation.GetField(StoryStatisticKey);
        // Read without a null check, so a representation that passes the hash check must still
        // carry all three keys.
        int storyStatistic = System.Convert.ToInt32(storyStatisticJson.f);
        // Each category gets exactly one entry, so the returned dictionary has these three keys;
        // for example, 4.0, 0.0 and 2.0 become Story 4, Quickmatch 0 and Multiplayer 2.
        statistics[MatchConfig.MatchCategory.Story] = storyStatistic;
        JSONObject quickmatchStatisticJson = representation.GetField(QuickmatchStatisticKey);
        int quickmatchStatistic = System.Convert.ToInt32(quickmatchStatisticJson.f);
        statistics[MatchConfig.MatchCategory.Quickmatch] = quickmatchStatistic;
        JSONObject multiplayerStatisticJson = representation.GetField(MultiplayerStatisticKey);
        int multiplayerStatistic = System.Convert.ToInt32(multiplayerStatisticJson.f);
        statistics[MatchConfig.MatchCategory.Multiplayer] = multiplayerStatistic;
        return statistics;
    }

    public override JSONObject GetRepresentation(Dictionary<MatchConfig.MatchCategory, int> model)
    {
        if (model == null)
            return null;
        JSONObject representation = new JSONObject();
        // The dictionary indexer throws KeyNotFoundException for a missing category, so the model
        // must contain all three.
        representation.AddField(StoryStatisticKey, model[MatchConfig.MatchCategory.Story]);
        representation.AddField(QuickmatchStatisticKey, model[MatchConfig.MatchCategory.Quickmatch]);
        representation.AddField(MultiplayerStatisticKey, model[MatchConfig.MatchCategory.Multiplayer]);
        return AddHash(representation);
    }
}
