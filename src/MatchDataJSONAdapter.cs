/*
 * Converts GameNetworkMatchData to and from a hashed JSON object holding the current phase and an
 * array of participant data. Match must be set before GetModel runs, and GetModel returns null
 * without it. Each participant entry goes to a MatchParticipantDataJSONAdapter sharing the same
 * Match, which resolves the participant ids. Entries that fail to read are dropped, so the result
 * may list fewer participants than the array holds.
 */
using System.Collections.Generic;

public class MatchDataJSONAdapter : HashedSerializationAdapter<GameNetworkMatchData>
{
    public const string CurrentPhaseKey = "CurrentPhase";
    public const string ParticipantsDataKey = "ParticipantsData";

    // Hash
    public override string HashDefaultValue
    {
        get { return "92c94e4b-f1f5-407e-8c75-4644e63352a5"; }
    }

    /// <summary>
    /// The match that participant identifiers are resolved against; it is passed on to each
    /// participant adapter this class creates.
    /// </summary>
    public GameNetworkMatch Match { get; set; }

    // Serializer
    public override GameNetworkMatchData GetModel(JSONObject representation)
    {
        if ((representation == null) || !IsHashValid(representation) || (Match == null))
            return null;
        GameNetworkMatchData matchData = new GameNetworkMatchData();
        // Current phase
        JSONObject currentPhaseJson = representation.GetField(CurrentPhaseKey);
        if (currentPhaseJson != null)
        {
            int currentPhase;
            // Stored as the phase enum's integer. A value MatchPhase doesn't define, or a missing
            // field, leaves CurrentPhase at its default.
            if (System.Enum.IsDefined(typeof(GameNetworkMatch.MatchPhase), currentPhase = System.Convert.ToInt32(currentPhaseJson.f)))
            {
                matchData.CurrentPhase = (GameNetworkMatch.MatchPhase)currentPhase;
            }
        }
        // Participant Data
        JSONObject participantsDataJson = representation.GetField(ParticipantsDataKey);
        AddParticipantsData(matchData, participantsDataJson);
        return matchData;
    }

    private void AddParticipantsData(GameNetworkMatchData matchData, JSONObject participantsDataJson)
    {
        if ((participantsDataJson == null) || !participantsDataJson.IsArray)
            return;
        foreach (var participantDataJson in participantsDataJson.list)
        {
            AddParticipantData(matchData, participantDataJson);
        }
    }

    private void AddParticipantData(GameNetworkMatchData matchData, JSONObject participantDataJson)
    {
        // Null comes back for a missing element, a failed participant hash or a missing Match, and
        // nothing is added in those cases.
        GameNetworkMatchParticipantData participantData = DeserializeParticipantData(participantDataJson);
        if (participantData == null)
            return;
        matchData.AddParticipantData(participantData);
    }

    private GameNetworkMatchParticipantData DeserializeParticipantData(JSONObject participantDataJson)
    {
        if (participantDataJson == null)
            return null;
        return new MatchParticipantDataJSONAdapter() { Match = Match }.GetModel(participantDataJson);
    }

    // Serialization
    public override JSONObject GetRepresentation(GameNetworkMatchData model)
    {
        if (model == null)
            return null;
        JSONObject representation = new JSONObject();
        representation.AddField(CurrentPhaseKey, (int)model.CurrentPhase);
        // A null ParticipantsData list omits the key entirely, which GetModel reads as having no
        // participants.
        JSONObject participantsDataRepresentation = GetParticipantsDataRepresentation(model.ParticipantsData);
        if (participantsDataRepresentation != null)
            representation.AddField(ParticipantsDataKey, participantsDataRepresentation);
        return AddHash(representation);
    }

    private JSONObject GetParticipantsDataRepresentation(List<GameNetworkMatchParticipantData> participantsData)
    {
        if (participantsData == null)
            return null;
        // Typed as an array so that an empty participant list still passes the IsArray check in
        // AddParticipantsData.
        JSONObject representation = new JSONObject(JSONObject.Type.ARRAY);
        MatchParticipantDataJSONAdapter participantDataAdapter = new MatchParticipantDataJSONAdapter() { Match = Match };
        foreach (GameNetworkMatchParticipantData participantData in participantsData)
        {
            JSONObject participantDataJson = participantDataAdapter.GetRepresentation(participantData);
            if (participantDataJson == null)
                continue;
            representation.Add(participantDataJson);
        }
        return representation;
    }
}
