/// <summary>
/// Converts a SigilArchiveEntry to and from a hashed JSON object holding a sigil identifier and a
/// count. On reading, the identifier is resolved through ArchiveController.SharedController, and a
/// missing or empty identifier, or one with no item, leaves SigilItem null. A missing count leaves
/// Count at its default, while a present count is rounded from the stored float, so 5.0 gives 5.
/// Writing stores the item's Identifier, the same string GetSigilItem looks up.
/// </summary>
public class SigilArchiveEntryJSONAdapter : HashedSerializationAdapter<SigilArchiveEntry>
{
    public const string SigilIdentifierKey = "sigilIdentifier";
    public const string CountKey = "count";

    // Hash
    public override string HashDefaultValue
    {
        get { return "567d6227-0e2e-437d-8c3b-4df67187d209"; }
    }

    // Serializer
    public override SigilArchiveEntry GetModel(JSONObject representation)
    {
        if ((representation == null) || !IsHashValid(representation))
            return null;
        SigilArchiveEntry sigilEntry = new SigilArchiveEntry();
        // Sigil Item
        JSONObject sigilItemIdentifierJson = representation.GetField(SigilIdentifierKey);
        sigilEntry.SigilItem = GetSigilItem(sigilItemIdentifierJson);
        // Count
        JSONObject countJson = representation.GetField(CountKey);
        if (countJson != null)
        {
            sigilEntry.Count = System.Convert.ToInt32(countJson.f);
        }
        return sigilEntry;
    }

    private SigilArchiveItem GetSigilItem(JSONObject sigilIdentifierJson)
    {
        string sigilIdentifier;
        if ((sigilIdentifierJson == null) || string.IsNullOrEmpty(sigilIdentifier = sigilIdentifierJson.str))
            return null;
        SigilArchiveItem sigilItem = ArchiveController.SharedController.GetSigilItem(sigilIdentifier);
        return sigilItem;
    }

    public override JSONObject GetRepresentation(SigilArchiveEntry model)
    {
        if (model == null)
            return null;
        JSONObject representation = new JSONObject();
        // Sigil Item
        representation.AddField(SigilIdentifierKey, model.SigilItem.Identifier);
        // Count
        representation.AddField(CountKey, model.Count);
        return AddHash(representation);
    }
}
