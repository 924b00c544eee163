/*
 * Converts a PlayerAccount to and from a hashed JSON object holding the account level, the
 * archive, an array of story mission entries and two match statistics objects. Each nested part
 * goes through its own adapter and carries its own hash, so a part that fails its check affects
 * only that part. This object's hash is added last, over everything else. Fields missing on read
 * leave the PlayerAccount defaults in place.
 */
using System.Collections.Generic;

public class PlayerAccountJSONAdapter : HashedSerializationAdapter<PlayerAccount>
{
    public const string LevelKey = "level";
    public const string ArchiveKey = "archive";
    public const string StoryMissionEntriesKey = "storyMissionEntries";
    public const string CompletedMatchesKey = "completedMatches";
    public const string WonMatchesKey = "wonMatches";

    // Hash
    public override string HashDefaultValue
    {
        get { return "954156e5-9d8d-48bc-b41a-d5ebdb5688ac"; }
    }

    public override PlayerAccount GetModel(JSONObject representation)
    {
        if ((representation == null) || !IsHashValid(representation))
            return null;
        var playerAccount = new PlayerAccount();
        // Level
        JSONObject levelJson = representation.GetField(LevelKey);
        if (levelJson != null)
        {
            int accountLevel;
            // The level is stored as its enum integer; 2.0 becomes level 2 only if AccountLevel
            // defines that value, and otherwise Level keeps its default.
            if (System.Enum.IsDefined(typeof(PlayerAccount.AccountLevel), accountLevel = System.Convert.ToInt32(levelJson.f)))
            {
                playerAccount.Level = (PlayerAccount.AccountLevel)accountLevel;
            }
        }
        // Archive
        var archiveJson = representation.GetField(ArchiveKey);
        if (archiveJson != null)
        {
            ArchiveJSONAdapter archiveAdapter = new ArchiveJSONAdapter();
            // Null when the nested archive fails its hash check, and that null replaces the
            // constructor's archive.
            var archive = archiveAdapter.GetModel(archiveJson);
            playerAccount.Archive = archive;
        }
        // Story mission entries
        JSONObject storyMissionEntriesJson = representation.GetField(StoryMissionEntriesKey);
        AddStoryMissionEntries(playerAccount, storyMissionEntriesJson);
        // Statistics
        MatchesStatisticsJSONAdapter statisticsAdapter = new MatchesStatisticsJSONAdapter();
        // Completed matches statistic
        JSONObject completedMatchesJson = representation.GetField(CompletedMatchesKey);
        if (completedMatchesJson != null)
        {
            // Returns null when the nested hash fails, and that null is assigned; on success the
            // dictionary has all three category keys.
            Dictionary<MatchConfig.MatchCategory, int> statistics = statisticsAdapter.GetModel(completedMatchesJson);
            playerAccount.CompletedMatches = statistics;
        }
        // Won matches statistic
        JSONObject wonMatchesJson = representation.GetField(WonMatchesKey);
        if (wonMatchesJson != null)
        {
            Dictionary <MatchConfig.MatchCategory, int> statistics = statisticsAdapter.GetModel(wonMatchesJson);
            playerAccount.WonMatches = statistics;
        }
        return playerAccount;
    }

    private void AddStoryMissionEntries(PlayerAccount playerAccount, JSONObject storyMissionEntriesJson)
    {
        if ((storyMissionEntriesJson == null) || !storyMissionEntriesJson.IsArray)
            return;
        StoryMissionEntryJSONAdapter storyMissionEntryAdapter = new StoryMissionEntryJSONAdapter();
        foreach (var storyMissionEntryJson in storyMissionEntriesJson.list)
        {
            // Entries that fail their own hash check are skipped, and the remaining entries still
            // load.
            StoryMissionEntry storyMissionEntry = storyMissionEntryAdapter.GetModel(storyMissionEntryJson);
            if (storyMissionEntry == null)
                continue;
            playerAccount.AddStoryMissionEntry(storyMissionEntry);
        }
    }

    public override JSONObject GetRepresentation(PlayerAccount model)
    {
        if (model == null)
            return null;
        JSONObject json = new JSONObject();
        // Level
        json.AddField(LevelKey, (int)model.Level);
        // Archive
        var archiveAdapter = new ArchiveJSONAdapter();
        json.AddField(ArchiveKey, archiveAdapter.GetRepresentation(model.Archive));
        // Story mission entries
        JSONObject storyMissionEntriesJson = new JSONObject();
        var storyMissionEntryAdapter = new StoryMissionEntryJSONAdapter();
        foreach (var storyMissionEntry in model.StoryMissionEntries.Values)
        {
            storyMissionEntriesJson.Add(storyMissionEntryAdapter.GetRepresentation(storyMissionEntry));
        }
        json.AddField(StoryMissionEntriesKey, storyMissionEntriesJson);
        // Statistics
        MatchesStatisticsJSONAdapter statisticsSerializer = new MatchesStatisticsJSONAdapter();
        // Completed matches
        var completedMatchesJson = statisticsSerializer.GetRepresentation(model.CompletedMatches);
        json.AddField(CompletedMatchesKey, completedMatchesJson);
        // Won matches
        var wonMatchesJson = statisticsSerializer.GetRepresentation(model.WonMatches);
        json.AddField(WonMatchesKey, wonMatchesJson);
        // Hashed after every nested object, each already carrying its own hash, so the outer hash
        // covers their printed text too.
        return AddHash(json);
    }
}
