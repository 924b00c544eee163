/// <summary>
/// Converts a StoryMissionEntry to and from a hashed JSON object holding a story mission identifier
/// and unlocked and completed flags. Reading resolves the identifier through
/// StoryMissionsController.SharedController and leaves StoryMissionItem null when the identifier is
/// missing or empty or the controller returns no item. Either flag stays at its default when its
/// field is absent. Writing stores the item's Identifier, the string that the lookup uses, so a
/// written entry finds the same mission again as long as the controller still knows it.
/// PlayerAccountJSONAdapter reads and writes one of these for each element of its story mission
/// entry array.
/// </summary>
public class StoryMissionEntryJSONAdapter : HashedSerializationAdapter<StoryMissionEntry>
{
    public const string StoryMissionIdentifierKey = "storyMissionIdentifier";
    public const string UnlockedKey = "unlocked";
    public const string CompletedKey = "completed";

    // Hash
    public override string HashDefaultValue
    {
        get { return "c47126d5-10bd-4667-8651-c72f83e12ce3"; }
    }

    // Serializer
    public override StoryMissionEntry GetModel(JSONObject representation)
    {
        if ((representation == null) || !IsHashValid(representation))
            return null;
        StoryMissionEntry storyMissionEntry = new StoryMissionEntry();
        // StoryMission Item
        JSONObject storyMissionItemIdentifierJson = representation.GetField(StoryMissionIdentifierKey);
        storyMissionEntry.StoryMissionItem = GetStoryMissionItem(storyMissionItemIdentifierJson);
        // Unlocked
        JSONObject unlockedJson = representation.GetField(UnlockedKey);
        if (unlockedJson != null)
        {
            storyMissionEntry.Unlocked = unlockedJson.b;
        }
        // Completed
        JSONObject completedJson = representation.GetField(CompletedKey);
        if (completedJson != null)
        {
            storyMissionEntry.Completed = completedJson.b;
        }
        return storyMissionEntry;
    }

    private StoryMissionItem GetStoryMissionItem(JSONObject storyMissionIdentifierJson)
    {
        string storyMissionIdentifier;
        if ((storyMissionIdentifierJson == null) || string.IsNullOrEmpty(storyMissionIdentifier = storyMissionIdentifierJson.str))
            return null;
        StoryMissionItem storyMissionItem = StoryMissionsController.SharedController.GetStoryMissionItem(storyMissionIdentifier);
        return storyMissionItem;
    }

    public override JSONObject GetRepresentation(StoryMissionEntry model)
    {
        if (model == null)
            return null;
        JSONObject representation = new JSONObject();
        // StoryMission Item
        representation.AddField(StoryMissionIdentifierKey, model.StoryMissionItem.Identifier);
        // Unlocked
        representation.AddField(UnlockedKey, model.Unlocked);
        // Completed
        representation.AddField(CompletedKey, model.Completed);
        return AddHash(representation);
    }
}
