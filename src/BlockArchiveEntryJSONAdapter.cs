/*
 * Converts a BlockArchiveEntry to and from a hashed JSON object. Block and mastery items are
 * stored only by identifier and resolved back to shared item objects through
 * ArchiveController.SharedController when reading, so that controller must be able to answer
 * lookups before GetModel runs. The unlocked flag, mastery level and mastery identifier list are
 * read only when present. ArchiveJSONAdapter uses this adapter for each element of its block entry
 * array.
 */
using System.Collections.Generic;

public class BlockArchiveEntryJSONAdapter : HashedSerializationAdapter<BlockArchiveEntry>
{
    public const string BlockIdentifierKey = "blockIdentifier";
    public const string UnlockedKey = "unlocked";
    public const string MasteryLevelKey = "masteryLevel";
    public const string MasteryIdentifiersKey = "masteryIdentifiers";

    // Hash
    public override string HashDefaultValue
    {
        get { return "cd2c79d4-300e-43c0-80f2-b3ad8f1e6dee"; }
    }

    // Serializer
    public override BlockArchiveEntry GetModel(JSONObject representation)
    {
        if ((representation == null) || !IsHashValid(representation))
            return null;
        BlockArchiveEntry blockEntry = new BlockArchiveEntry();
        // Block Item
        JSONObject blockItemIdentifierJson = representation.GetField(BlockIdentifierKey);
        // Set even when the identifier is missing, so BlockItem may be null on the returned entry.
        blockEntry.BlockItem = GetBlockItem(blockItemIdentifierJson);
        // Unlocked
        JSONObject unlockedJson = representation.GetField(UnlockedKey);
        if (unlockedJson != null)
        {
            blockEntry.Unlocked = unlockedJson.b;
        }
        // Mastery level
        JSONObject masteryLevelJson = representation.GetField(MasteryLevelKey);
        if (masteryLevelJson != null)
        {
            // Stored as a JSON number, so the float is rounded back to an int; for example, 3.0
            // reads back as 3.
            blockEntry.MasteryLevel = System.Convert.ToInt32(masteryLevelJson.f);
        }
        // Masteries
        JSONObject masteryIdentifiersJson = representation.GetField(MasteryIdentifiersKey);
        AddMasteries(blockEntry, masteryIdentifiersJson);
        return blockEntry;
    }

    private BlockArchiveItem GetBlockItem(JSONObject blockIdentifierJson)
    {
        string blockIdentifier;
        // The assignment inside the condition runs only when the JSON object exists; a null or
        // empty str ends the lookup early with null.
        if ((blockIdentifierJson == null) || string.IsNullOrEmpty(blockIdentifier = blockIdentifierJson.str))
            return null;
        BlockArchiveItem blockItem = ArchiveController.SharedController.GetBlockItem(blockIdentifier);
        return blockItem;
    }

    private void AddMasteries(BlockArchiveEntry blockEntry, JSONObject masteryIdentifiersJson)
    {
        if ((masteryIdentifiersJson == null) || !masteryIdentifiersJson.IsArray)
            return;
        foreach (JSONObject masteryIdentifierJson in masteryIdentifiersJson.list)
        {
            AddMastery(blockEntry, masteryIdentifierJson.str);
        }
    }

    private void AddMastery(BlockArchiveEntry blockEntry, string masteryIdentifier)
    {
        ArchiveController archiveController = ArchiveController.SharedController;
        MasteryArchiveItem masteryItem;
        // Skips empty identifiers and identifiers the controller returns no item for, so the
        // mastery list read back holds only resolvable items, in array order.
        if (string.IsNullOrEmpty(masteryIdentifier) || ((masteryItem = archiveController.GetMasteryItem(masteryIdentifier)) == null))
            return;
        blockEntry.AddMastery(masteryItem);
    }

    public override JSONObject GetRepresentation(BlockArchiveEntry model)
    {
        if (model == null)
            return null;
        // Fields are written under the same keys GetModel reads. The block is written as its
        // Identifier so that GetBlockItem can find the shared item again.
        JSONObject representation = new JSONObject();
        // Block Item
        representation.AddField(BlockIdentifierKey, model.BlockItem.Identifier);
        // Unlocked
        representation.AddField(UnlockedKey, model.Unlocked);
        // Mastery level
        representation.AddField(MasteryLevelKey, model.MasteryLevel);
        // Masteries
        representation.AddField(MasteryIdentifiersKey, GetMasteryIdentifiersRepresentation(model.Masteries));
        return AddHash(representation);
    }

    private JSONObject GetMasteryIdentifiersRepresentation(List<MasteryArchiveItem> masteryItems)
    {
        JSONObject masteryIdentifiersJson = new JSONObject();
        // Keeps the list order, so masteries read back in the order they were written, minus any
        // identifier the controller no longer resolves.
        foreach (MasteryArchiveItem masteryItem in masteryItems)
        {
            masteryIdentifiersJson.Add(masteryItem.Identifier);
        }
        return masteryIdentifiersJson;
    }
}
