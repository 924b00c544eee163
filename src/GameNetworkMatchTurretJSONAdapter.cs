/// <summary>
/// Converts a GameNetworkMatchTurret to and from a plain JSON array of selected block identifiers,
/// with no hash. Reading looks up each identifier in ArchiveController.SharedController and drops
/// any that don't resolve, so the turret read back may hold fewer blocks than were written. An
/// explicit ARRAY type on writing keeps the value an array even with no blocks, which matches the
/// IsArray check on reading.
/// </summary>
public class GameNetworkMatchTurretJSONAdapter : SerializationAdapter<GameNetworkMatchTurret, JSONObject>
{
    public override GameNetworkMatchTurret GetModel(JSONObject representation)
    {
        if ((representation == null) || !representation.IsArray)
            return null;
        GameNetworkMatchTurret turret = new GameNetworkMatchTurret();
        ArchiveController archiveController = ArchiveController.SharedController;
        foreach (JSONObject selectedBlockItemIdentifierJson in representation.list)
        {
            var selectedBlockItem = archiveController.GetBlockItem(selectedBlockItemIdentifierJson.str);
            if (selectedBlockItem == null)
                continue;
            turret.SelectedBlocks.Add(selectedBlockItem);
        }
        return turret;
    }

    public override JSONObject GetRepresentation(GameNetworkMatchTurret model)
    {
        if (model == null)
            return null;
        JSONObject representation = new JSONObject(JSONObject.Type.ARRAY);
        foreach (var selectedBlockItem in model.SelectedBlocks)
        {
            representation.Add(selectedBlockItem.Identifier);
        }
        return representation;
    }
}
