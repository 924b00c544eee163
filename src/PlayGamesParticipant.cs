/*
 * Adapts a plugin turn-based participant to GameNetworkParticipant. Assigning Participant refills
 * Player and Status through SetupInfo. EndMatch turns the base class's Outcome into a plugin
 * result object, using a static outcome-to-status map built on first use. The identifier comes
 * straight from the wrapped participant and stays null until one is assigned.
 */
using System;
using System.Collections.Generic;

using Prime31;

public class PlayGamesParticipant : GameNetworkParticipant
{
	#region Properties

	private GPGTurnBasedParticipant participant;
	private GPGTurnBasedParticipantResult participantResult;
	/// <summary>
	/// Shared by all instances and built lazily by ResultMap.
	/// </summary>
	private static Dictionary<MatchOutcome, GPGTurnBasedParticipantResultStatus> resultMap;

	#endregion

	#region Object initialization

	public PlayGamesParticipant()
	{
	}

	#endregion

	#region Properties

	public override string ParticipantIdentifier
	{
		get
		{
			return Participant == null ? null : Participant.participantId;
		}
	}

	public GPGTurnBasedParticipant Participant
	{
		get
		{
			return participant;
		}
		set
		{
			participant = value;

			// Assigning null leaves the earlier Player and Status in place, since SetupInfo
			// returns early.
			SetupInfo();
		}
	}

	/// <summary>
	/// Stays null until EndMatch runs with a participant set.
	/// </summary>
	public GPGTurnBasedParticipantResult ParticipantResult
	{
		get
		{
			return participantResult;
		}
	}

	private static Dictionary<MatchOutcome, GPGTurnBasedParticipantResultStatus> ResultMap
	{
		get
		{
			return resultMap ?? (resultMap = LoadResultMap());
		}
	}

	#endregion

	#region Loading

	private static Dictionary<MatchOutcome, GPGTurnBasedParticipantResultStatus> LoadResultMap()
	{
		Dictionary<MatchOutcome, GPGTurnBasedParticipantResultStatus> resultMap = new Dictionary<MatchOutcome, GPGTurnBasedParticipantResultStatus>();

		resultMap.Add (MatchOutcome.Won, GPGTurnBasedParticipantResultStatus.WINNER);
		resultMap.Add (MatchOutcome.Lost, GPGTurnBasedParticipantResultStatus.LOSER);
		resultMap.Add (MatchOutcome.Tied, GPGTurnBasedParticipantResultStatus.TIED);
		resultMap.Add (MatchOutcome.None, GPGTurnBasedParticipantResultStatus.NONE);
		resultMap.Add (MatchOutcome.Quit, GPGTurnBasedParticipantResultStatus.QUIT);

		return resultMap;
	}

	#endregion

	#region GameNetworkParticipant

	public override void SetupInfo()
	{
		if (Participant == null)
		{
			return;
		}

		// Resolves the player through GameNetwork.Instance, so that instance must exist before a
		// participant is assigned.
		Player = GameNetwork.Instance.GetPlayer (Participant.player.playerId);
		Status = Participant.status;
	}

	public override void EndMatch()
	{
		if (Participant == null)
		{
			return;
		}

		// An Outcome of Won maps to WINNER. An Outcome with no map entry throws
		// KeyNotFoundException.
		GPGTurnBasedParticipantResultStatus resultStatus = ResultMap [Outcome];

		participantResult = new GPGTurnBasedParticipantResult (ParticipantIdentifier, resultStatus);
	}

	#endregion
}
