/// <summary>
/// Converts GameNetworkMatchParticipantData to and from a hashed JSON object holding a participant
/// id, an archive, a turret and a battle results array. Writing stores the participant's player
/// Identifier, and reading passes that string to Match.GetParticipant, so Match must be set and
/// must contain that participant. GetModel returns null when Match is null or the hash check fails.
/// The archive, turret and battle results are delegated to ArchiveJSONAdapter,
/// GameNetworkMatchTurretJSONAdapter and MatchBattleResultJSONAdapter, and any of them missing from
/// the JSON leaves that model value as constructed.
/// </summary>
public class MatchParticipantDataJSONAdapter : HashedSerializationAdapter<GameNetworkMatchParticipantData>
{
    public const string ParticipantIdKey = "ParticipantId";
    public const string ArchiveKey = "Archive";
    public const string TurretKey = "Turret";
    public const string BattleResultsKey = "BattleResults";

    // Hash
    public override string HashDefaultValue
    {
        get { return "95ab7004-ab97-472d-8251-dcd449e5ffb6"; }
    }

    public GameNetworkMatch Match { get; set; }

    // Serializer
    public override GameNetworkMatchParticipantData GetModel(JSONObject representation)
    {
        // IsHashValid already returns false for a null representation, so no separate null check
        // is needed before the GetField calls below.
        if (!IsHashValid(representation) || (Match == null))
            return null;
        GameNetworkMatchParticipantData participantData = new GameNetworkMatchParticipantData();
        // Participant Id
        JSONObject participantIdJson = representation.GetField(ParticipantIdKey);
        if (participantIdJson != null)
        {
            string participantId;
            // An empty id leaves Participant unset; a non-empty id is assigned whatever
            // GetParticipant returns for it.
            if (!string.IsNullOrEmpty(participantId = participantIdJson.str))
            {
                participantData.Participant = Match.GetParticipant(participantId);
            }
        }
        // Archive
        JSONObject archiveJson = representation.GetField(ArchiveKey);
        SetArchive(participantData, archiveJson);
        // Turret
        JSONObject turretJson = representation.GetField(TurretKey);
        SetTurret(participantData, turretJson);
        // Results
        JSONObject battleResultsJson = representation.GetField(BattleResultsKey);
        SetBattleResults(participantData, battleResultsJson);
        return participantData;
    }

    private void SetArchive(GameNetworkMatchParticipantData participantData, JSONObject archiveJson)
    {
        if (archiveJson == null)
            return;
        ArchiveJSONAdapter archiveAdapter = new ArchiveJSONAdapter();
        Archive archive = archiveAdapter.GetModel(archiveJson);
        // Assigned even when the archive fails its own hash check, in which case Archive becomes
        // null.
        participantData.Archive = archive;
    }

    private void SetTurret(GameNetworkMatchParticipantData participantData, JSONObject turretJson)
    {
        if (turretJson == null)
            return;
        GameNetworkMatchTurretJSONAdapter turretAdapter = new GameNetworkMatchTurretJSONAdapter();
        GameNetworkMatchTurret turret = turretAdapter.GetModel(turretJson);
        // A turret value that is not an array reads back as null and is assigned as null.
        participantData.Turret = turret;
    }

    private void SetBattleResults(GameNetworkMatchParticipantData participantData, JSONObject battleResultsJson)
    {
        if ((battleResultsJson == null) || !battleResultsJson.IsArray)
            return;
        foreach (JSONObject battleResultJson in battleResultsJson.list)
        {
            AddBattleResult(participantData, battleResultJson);
        }
    }

    private void AddBattleResult(GameNetworkMatchParticipantData participantData, JSONObject battleResultJson)
    {
        MatchBattleResultJSONAdapter battleResultAdapter = new MatchBattleResultJSONAdapter();
        GameNetworkBattleResult battleResult;
        if ((battleResultJson == null) || ((battleResult = battleResultAdapter.GetModel(battleResultJson)) == null))
            return;
        // Results are appended in array order to the list the participant data already holds.
        participantData.BattleResults.Add(battleResult);
    }

    // Serialization
    public override JSONObject GetRepresentation(GameNetworkMatchParticipantData model)
    {
        if (model == null)
            return null;
        JSONObject representation = new JSONObject();
        representation.AddField(ParticipantIdKey, model.Participant.Player.Identifier);
        ArchiveJSONAdapter archiveAdapter = new ArchiveJSONAdapter();
        JSONObject archiveJson = archiveAdapter.GetRepresentation(model.Archive);
        // A null Archive produces no Archive key rather than a null field, so SetArchive leaves
        // the archive unset on reading.
        if (archiveJson != null)
            representation.AddField(ArchiveKey, archiveJson);
        GameNetworkMatchTurretJSONAdapter turretAdapter = new GameNetworkMatchTurretJSONAdapter();
        JSONObject turretJson = turretAdapter.GetRepresentation(model.Turret);
        if (turretJson != null)
            representation.AddField(TurretKey, turretJson);
        // Always written, even when empty, and typed as an array so that SetBattleResults accepts
        // it.
        JSONObject battleResultsJson = new JSONObject(JSONObject.Type.ARRAY);
        MatchBattleResultJSONAdapter battleResultAdapter = new MatchBattleResultJSONAdapter();
        foreach (var battleResult in model.BattleResults)
        {
            JSONObject battleResultJson = battleResultAdapter.GetRepresentation(battleResult);
            if (battleResultJson == null)
                continue;
            battleResultsJson.Add(battleResultJson);
        }
        representation.AddField(BattleResultsKey, battleResultsJson);
        return AddHash(representation);
    }
}
