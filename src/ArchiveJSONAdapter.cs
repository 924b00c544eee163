/// <summary>
/// Converts an Archive to and from a hashed JSON object holding valor points, an array of block
/// entries and a nested sigil session. Reading checks the hash first, then fills each field,
/// handing each block entry to BlockArchiveEntryJSONAdapter and the session to
/// SigilSessionJSONAdapter, and each of those checks its own nested hash. Writing runs the same
/// adapters the other way and adds this object's hash last, after every nested value is in place.
/// </summary>
public class ArchiveJSONAdapter : HashedSerializationAdapter<Archive>
{
    public const string ValorPointsKey = "valorPoints";
    public const string BlockEntriesKey = "blockEntries";
    public const string SigilSessionKey = "sigilSession";

    // Hash
    public override string HashDefaultValue
    {
        get { return "3d94f60a-6457-4717-a678-35b96a09e21e"; }
    }

    // Serializer
    public override Archive GetModel(JSONObject representation)
    {
        // A missing object or a failed hash check yields null rather than a partial archive;
        // PlayerAccountJSONAdapter and MatchParticipantDataJSONAdapter assign that null without
        // change.
        if ((representation == null) || !IsHashValid(representation))
            return null;
        Archive archive = new Archive();
        JSONObject valorPointsJson = representation.GetField(ValorPointsKey);
        if (valorPointsJson != null)
        {
            // Numbers come back as the float field f, and Convert.ToInt32 rounds to nearest with
            // ties to even, so 12.0 gives 12 and 2.5 gives 2; a missing field leaves the Archive
            // default.
            int valorPoints = System.Convert.ToInt32(valorPointsJson.f);
            archive.ValorPoints = valorPoints;
        }
        // Block Entries
        JSONObject blockEntriesJson = representation.GetField(BlockEntriesKey);
        AddBlockEntries(archive, blockEntriesJson);
        // Sigil session
        JSONObject sigilSessionJson = representation.GetField(SigilSessionKey);
        SigilSessionJSONAdapter sigilSessionAdapter = new SigilSessionJSONAdapter();
        // Called even when the field is absent, since GetModel returns null for a null object; a
        // missing or badly hashed session is then assigned as null, replacing whatever the Archive
        // constructor set.
        SigilSession sigilSession = sigilSessionAdapter.GetModel(sigilSessionJson);
        archive.SigilSession = sigilSession;
        return archive;
    }

    private void AddBlockEntries(Archive archive, JSONObject blockEntriesJson)
    {
        // Anything but a JSON array is ignored and leaves the archive with no block entries.
        if ((blockEntriesJson == null) || !blockEntriesJson.IsArray)
            return;
        BlockArchiveEntryJSONAdapter blockEntryAdapter = new BlockArchiveEntryJSONAdapter();
        foreach (JSONObject blockEntryJson in blockEntriesJson.list)
        {
            BlockArchiveEntry blockEntry = blockEntryAdapter.GetModel(blockEntryJson);
            // An entry that fails its own hash check comes back null and is dropped alone, so one
            // bad entry doesn't discard the others.
            if (blockEntry == null)
                continue;
            archive.AddBlockEntry(blockEntry);
        }
    }

    public override JSONObject GetRepresentation(Archive model)
    {
        if (model == null)
            return null;
        JSONObject representation = new JSONObject();
        // Valor points
        representation.AddField(ValorPointsKey, model.ValorPoints);
        // Block Entries
        JSONObject blockEntriesJson = new JSONObject();
        BlockArchiveEntryJSONAdapter blockEntryAdapter = new BlockArchiveEntryJSONAdapter();
        foreach (BlockArchiveEntry blockEntry in model.BlockEntries.Values)
        {
            blockEntriesJson.Add(blockEntryAdapter.GetRepresentation(blockEntry));
        }
        representation.AddField(BlockEntriesKey, blockEntriesJson);
        // Sigil session
        SigilSessionJSONAdapter sigilSessionAdapter = new SigilSessionJSONAdapter();
        JSONObject sigilSessionJson = sigilSessionAdapter.GetRepresentation(model.SigilSession);
        representation.AddField(SigilSessionKey, sigilSessionJson);
        // The hash is taken last, over text that already includes every nested entry and the
        // session along with their own hash fields.
        return AddHash(representation);
    }
}
