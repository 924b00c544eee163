using UnityEngine;
using System;
using System.Collections.Generic;

using Prime31;

/// <summary>
/// Play Games implementation of GameNetworkMatch, backed by the plugin's turn-based match. Assigning
/// Match refreshes identifier, participants, current participant and data. Each request subscribes
/// to the plugin's manager events just before the call and unsubscribes in the callback, like
/// PlayGamesNetwork.
/// </summary>
public class PlayGamesMatch : GameNetworkMatch
{
	#region Properties

	private GPGTurnBasedMatch match;

	#endregion

	#region Object initialization

	public PlayGamesMatch()
	{
	}

	#endregion

	#region Properties

	public GPGTurnBasedMatch Match
	{
		get
		{
			return match;
		}
		set
		{
			// Assigning a match refreshes everything taken from it straight away.
			match = value;

			SetupInfo();
		}
	}

	#endregion

	#region GameNetworkMatch

	/// <summary>
	/// Participants are kept by participant id, so the objects that carry outcomes and the cached
	/// local and remote participants stay the same across refreshes. The data comes last: reading it
	/// looks participants up by player.
	/// </summary>
	public override void SetupInfo()
	{
		if (Match == null)
		{
			return;
		}

		MatchIdentifier = Match.matchId;

		SetupParticipants();
		SetupCurrentParticipant();

		Data = Match.matchData;
	}

	private void SetupParticipants()
	{
		if (Match.players == null)
		{
			return;
		}

		foreach (GPGTurnBasedParticipant matchParticipant in Match.players)
		{
			if (matchParticipant == null)
			{
				continue;
			}

			PlayGamesParticipant participant = GetPlayGamesParticipant (matchParticipant.participantId);

			if (participant == null)
			{
				participant = new PlayGamesParticipant();
				Participants.Add (participant);
			}

			participant.Participant = matchParticipant;
		}
	}

	private PlayGamesParticipant GetPlayGamesParticipant (string participantId)
	{
		if (string.IsNullOrEmpty (participantId))
		{
			return null;
		}

		foreach (GameNetworkParticipant participant in Participants)
		{
			PlayGamesParticipant playGamesParticipant = participant as PlayGamesParticipant;

			if (playGamesParticipant != null && participantId.Equals (playGamesParticipant.ParticipantIdentifier))
			{
				return playGamesParticipant;
			}
		}

		return null;
	}

	/// <summary>
	/// No pending participant (the turn waits for an opponent to join, or the match is over) leaves
	/// no current participant.
	/// </summary>
	private void SetupCurrentParticipant()
	{
		CurrentParticipant = GetPlayGamesParticipant (Match.pendingParticipantId);
	}

	/// <summary>
	/// Every plugin call names its match, so there is nothing to select in the plugin.
	/// </summary>
	public override void HandleSetCurrent()
	{
		Debug.Log ("PlayGamesMatch.HandleSetCurrent() - matchId = " + MatchIdentifier);
	}

	/// <summary>
	/// Sends the data with the turn handed to the current participant, which EndTurn has already
	/// moved to the remote side (none while no opponent has joined).
	/// </summary>
	public override void HandleEndTurn()
	{
		Debug.Log ("PlayGamesMatch.HandleEndTurn() - matchId = " + MatchIdentifier + ", next participant = " + CurrentParticipantIdentifier);

		BeginListeningToMatchUpdateEvents();

		GPGTurnBasedMultiplayer.takeTurn (MatchIdentifier, Data, CurrentParticipantIdentifier);
	}

	/// <summary>
	/// Each participant turns its outcome into a result before the match is finished with them.
	/// </summary>
	public override void HandleEndMatch()
	{
		Debug.Log ("PlayGamesMatch.HandleEndMatch() - matchId = " + MatchIdentifier);

		List<GPGTurnBasedParticipantResult> results = new List<GPGTurnBasedParticipantResult>();

		foreach (GameNetworkParticipant participant in Participants)
		{
			if (participant == null)
			{
				continue;
			}

			participant.EndMatch();

			PlayGamesParticipant playGamesParticipant = participant as PlayGamesParticipant;

			if (playGamesParticipant != null && playGamesParticipant.ParticipantResult != null)
			{
				results.Add (playGamesParticipant.ParticipantResult);
			}
		}

		BeginListeningToMatchUpdateEvents();

		GPGTurnBasedMultiplayer.finishMatch (MatchIdentifier, Data, results);
	}

	/// <summary>
	/// The plugin answers a dismissal only when it fails, and at once, so the failure listener is
	/// dropped again right after the call.
	/// </summary>
	public override void HandleRemoval()
	{
		Debug.Log ("PlayGamesMatch.HandleRemoval() - matchId = " + MatchIdentifier);

		BeginListeningToMatchRemovalEvents();

		GPGTurnBasedMultiplayer.dismissMatch (MatchIdentifier);

		EndListeningToMatchRemovalEvents();
	}

	#endregion

	#region Plugin events

	private void BeginListeningToMatchUpdateEvents ()
	{
		GPGTurnBasedManager.matchChangedEvent += GPGTurnBasedMatchUpdated;
		GPGTurnBasedManager.matchFailedEvent += GPGTurnBasedMatchUpdateFailed;
	}

	/// <summary>
	/// Changes of other matches are ignored and the listeners stay until this match comes back.
	/// </summary>
	private void GPGTurnBasedMatchUpdated (GPGTurnBasedMatch updatedMatch)
	{
		if (updatedMatch == null || MatchIdentifier == null || !MatchIdentifier.Equals (updatedMatch.matchId))
		{
			return;
		}

		Debug.Log ("PlayGamesMatch.GPGTurnBasedMatchUpdated() - matchId = " + updatedMatch.matchId);

		EndListeningToMatchUpdateEvents();

		Match = updatedMatch;
	}

	private void GPGTurnBasedMatchUpdateFailed (string error)
	{
		Debug.Log ("PlayGamesMatch.GPGTurnBasedMatchUpdateFailed() - error = " + error);

		EndListeningToMatchUpdateEvents();

		NotifyErrorRaised (error);
	}

	private void EndListeningToMatchUpdateEvents ()
	{
		GPGTurnBasedManager.matchChangedEvent -= GPGTurnBasedMatchUpdated;
		GPGTurnBasedManager.matchFailedEvent -= GPGTurnBasedMatchUpdateFailed;
	}

	private void BeginListeningToMatchRemovalEvents ()
	{
		GPGTurnBasedManager.matchFailedEvent += GPGTurnBasedMatchRemovalFailed;
	}

	private void GPGTurnBasedMatchRemovalFailed (string error)
	{
		Debug.Log ("PlayGamesMatch.GPGTurnBasedMatchRemovalFailed() - error = " + error);

		EndListeningToMatchRemovalEvents();

		NotifyErrorRaised (error);
	}

	private void EndListeningToMatchRemovalEvents ()
	{
		GPGTurnBasedManager.matchFailedEvent -= GPGTurnBasedMatchRemovalFailed;
	}

	private void NotifyErrorRaised (string error)
	{
		GameNetwork network = GameNetwork.Instance;

		if (network != null)
		{
			network.NotifyErrorRaised (error);
		}
	}

	#endregion
}
