/*
 * Holds one turn-based match: its participants, its phase data and the byte form of that data. The
 * bytes are built lazily from MatchData through a JSON adapter and cached. Changes made through
 * this class clear the cache and raise Changed. Assigning Data decodes it back, and creates fresh
 * Build-phase data when nothing decodes. EndTurn hands the turn to the remote participant,
 * advances the phase once both sides are done, then lets the subclass end the turn or the match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class GameNetworkMatch
{
	public event Action<GameNetworkMatch> Changed;
	
	private string matchIdentifier;
	public string MatchIdentifier
	{
		get
		{
			return matchIdentifier;
		}
		set
		{
			matchIdentifier = value;
			NotifyChanged();
		}
	}
	
	private List<GameNetworkParticipant> participants;
	public List<GameNetworkParticipant> Participants
	{
		get
		{
			return participants ?? (participants = new List<GameNetworkParticipant>());
		}
	}

	public GameNetworkParticipant GetParticipant(string identifier)
	{
		foreach (GameNetworkParticipant participant in Participants)
		{
			if (participant != null &&
				participant.Player != null &&
				!string.IsNullOrEmpty(participant.Player.Identifier) &&
				participant.Player.Identifier.Equals(identifier))
			{
				return participant;
			}
		}
		return null;
	}
	
	private GameNetworkParticipant currentParticipant;
	public GameNetworkParticipant CurrentParticipant
	{
		get
		{
			return currentParticipant;
		}
		set
		{
			currentParticipant = value;
			NotifyChanged();
		}
	}

	public string CurrentParticipantIdentifier
	{
		get
		{
			return CurrentParticipant == null ? null : CurrentParticipant.ParticipantIdentifier;
		}
	}

	private GameNetworkParticipant localParticipant;
	public GameNetworkParticipant LocalParticipant
	{
		get
		{
			// Found lazily and cached. A null result is not cached, so the lookup repeats until
			// the local player appears among the participants.
			return localParticipant ?? (localParticipant = LoadLocalParticipant());
		}
	}

	private GameNetworkParticipant remoteParticipant;
	public GameNetworkParticipant RemoteParticipant
	{
		get
		{
			// Cached once found in the same way, and stays null while LocalParticipant is null.
			return remoteParticipant ?? (remoteParticipant = LoadRemoteParticipant());
		}
	}

	public enum MatchPhase
	{
		None = 0,
		Build = 1,
		Battle = 2,
		Result = 3
	}
	public MatchPhase CurrentPhase
	{
		get
		{
			// None until data has been decoded or created.
			return MatchData == null ? MatchPhase.None : MatchData.CurrentPhase;
		}
	}

	private void SetDataNeedsReload()
	{
		// Clearing the cached bytes makes the next Data read serialize MatchData again.
		data = null;
		NotifyChanged();
	}
	
	private void NotifyChanged()
	{
		Changed.Notify(this);
	}

	private byte[] data;
	public byte[] Data
	{
		get
		{
			// Serializes on the first read after a change. While MatchData is null this yields
			// null, so every read tries again.
			return data ?? (data = SerializeData());
		}
		set
		{
			// The assigned bytes become the cache unless decoding creates new data or adds the
			// local archive, since both of those clear it.
			data = value;
			DeserializeData();
		}
	}

	private GameNetworkMatchData matchData;
	public GameNetworkMatchData MatchData
	{
		get
		{
			return matchData;
		}
	}

	/// <summary>
	/// Only Build and Battle have handlers, so ending a turn in None or Result leaves the
	/// participant and phase untouched.
	/// </summary>
	private Dictionary<MatchPhase, Action> nextTurnSetupHandlers;
	private Dictionary<MatchPhase, Action> NextTurnSetupHandlers
	{
		get
		{
			return nextTurnSetupHandlers ?? (nextTurnSetupHandlers = LoadNextTurnSetupHandlers());
		}
	}

	private Dictionary<MatchPhase, Action> LoadNextTurnSetupHandlers()
	{
		Dictionary<MatchPhase, Action> nextTurnSetupHandlers = new Dictionary<MatchPhase, Action>();
		nextTurnSetupHandlers[MatchPhase.Build] = SetupNextTurnAfterBuilding;
		nextTurnSetupHandlers[MatchPhase.Battle] = SetupNextTurnAfterFighting;
		return nextTurnSetupHandlers;
	}

	public abstract void SetupInfo();
	
	public event Action<GameNetworkMatch> TurnEnded;
	public event Action<GameNetworkMatch> WillBeRemoved;
	
	public void SetCurrent()
	{
		HandleSetCurrent();
	}

	public abstract void HandleSetCurrent();
	
	/// <summary>
	/// The phase must advance before HandleEndTurnOrMatch reads it to choose between ending the
	/// turn and ending the match. TurnEnded fires last, so listeners see the final state.
	/// </summary>
	public void EndTurn()
	{
		SetupNextTurn();
		HandleEndTurnOrMatch();
		NotifyTurnEnded();
	}

	private void SetupNextTurn()
	{
		Action nextTurnSetupHandler;
		if (MatchData == null || !NextTurnSetupHandlers.TryGetValue(CurrentPhase,
			out nextTurnSetupHandler))
		{
			return;
		}
		// The turn passes to the remote participant even when the phase does not change.
		// SetDataNeedsReload afterwards covers phase edits made directly on MatchData, which raise
		// nothing themselves.
		CurrentParticipant = RemoteParticipant;
		nextTurnSetupHandler();
		SetDataNeedsReload();
	}

	private void SetupNextTurnAfterBuilding()
	{
		// Example: if one side has selected only 4 blocks, the phase stays Build and the turn
		// still passes.
		if (!MatchData.IsBuildingDone)
		{
			return;
		}
		MatchData.CurrentPhase = MatchPhase.Battle;
	}

	private void SetupNextTurnAfterFighting()
	{
		if (!MatchData.IsBattleDone)
		{
			return;
		}
		MatchData.CurrentPhase = MatchPhase.Result;
		// Outcomes are computed on the same call that enters Result, so DidHandleMatchEnding ends
		// the match right away.
		MatchData.CalculateOutcomes();
	}

	private void HandleEndTurnOrMatch()
	{
		if (DidHandleMatchEnding())
		{
			return;
		}
		HandleEndTurn();
	}
	
	private bool DidHandleMatchEnding()
	{
		bool didHandleMatchEnding = CurrentPhase == MatchPhase.Result;
		if (didHandleMatchEnding)
		{
			HandleEndMatch();
		}
		return didHandleMatchEnding;
	}
	
	public abstract void HandleEndTurn();
	public abstract void HandleEndMatch();
	
	private void NotifyTurnEnded()
	{
		TurnEnded.Notify(this);
	}
	
	/// <summary>
	/// Listeners hear WillBeRemoved before the subclass tears down and before the match leaves
	/// GameNetwork's available list.
	/// </summary>
	public void Remove()
	{
		NotifyWillBeRemoved();
		HandleRemoval();
		RemoveFromAvailableMatches();
	}
	
	private void NotifyWillBeRemoved()
	{
		WillBeRemoved.Notify(this);
	}
	
	public abstract void HandleRemoval();
	private void RemoveFromAvailableMatches()
	{
		GameNetwork.Instance.RemoveAvailableMatch(this);
	}

	public bool HandleQuit()
	{
		// Acts only when the local participant's status is Done. Quitting in Build removes the
		// match, quitting in Battle ends the turn, and other phases return false.
		return LocalParticipant.Status == GameNetworkParticipant.ParticipationStatus.Done &&
			(DidRemoveAfterQuitting() || DidEndTurnAfterQuitting());
	}

	private bool DidRemoveAfterQuitting()
	{
		bool didRemoveAfterQuitting = CurrentPhase == MatchPhase.Build;
		if (didRemoveAfterQuitting)
		{
			Remove();
		}
		return didRemoveAfterQuitting;
	}

	private bool DidEndTurnAfterQuitting()
	{
		bool didEndTurnAfterQuitting = CurrentPhase == MatchPhase.Battle;
		if (didEndTurnAfterQuitting)
		{
			EndTurn();
		}
		return didEndTurnAfterQuitting;
	}

	public void CalculateOutcomesIfNeeded()
	{
		foreach (GameNetworkParticipant participant in Participants)
		{
			// One participant without an outcome is enough to recalculate outcomes for everyone,
			// and the loop stops after that single call.
			if (participant.Outcome == GameNetworkParticipant.MatchOutcome.None)
			{
				matchData.CalculateOutcomes();
				break;
			}
		}
	}

	/// <summary>
	/// Returns the first participant whose player identifier equals the local player's. Returns
	/// null when the local player or its identifier is missing.
	/// </summary>
	private GameNetworkParticipant LoadLocalParticipant()
	{
		GameNetworkPlayer localPlayer = GameNetwork.Instance.LocalPlayer;
		string localPlayerId;
		if (Participants == null || localPlayer == null ||
			string.IsNullOrEmpty(localPlayerId = localPlayer.Identifier))
		{
			return null;
		}
		foreach (GameNetworkParticipant participant in Participants)
		{
			if (IsLocalParticipant(participant, localPlayerId))
			{
				return participant;
			}
		}
		return null;
	}
	
	private bool IsLocalParticipant(GameNetworkParticipant participant,
		string localPlayerId)
	{
		GameNetworkPlayer player;
		return participant != null &&
			(player = participant.Player) != null &&
			localPlayerId.Equals(player.Identifier);
	}
	
	/// <summary>
	/// Takes the first participant that IsLocalParticipant rejects, so a null entry or an entry
	/// with no player also counts as remote.
	/// </summary>
	private GameNetworkParticipant LoadRemoteParticipant()
	{
		if (LocalParticipant == null)
		{
			return null;
		}
		GameNetworkPlayer localPlayer = GameNetwork.Instance.LocalPlayer;
		string localPlayerId = localPlayer.Identifier;
		foreach (GameNetworkParticipant participant in Participants)
		{
			if (!IsLocalParticipant(participant, localPlayerId))
			{
				return participant;
			}
		}
		return null;
	}

	public Archive GetArchive(GameNetworkParticipant participant)
	{
		Archive archive = null;
		if (MatchData != null && participant != null)
		{
			// Any archive read first stores the local player's own archive, which can clear the
			// cached bytes.
			SetupLocalPlayerArchiveIfNeeded();
			archive = MatchData.GetParticipantArchive(participant);
		}
		return archive;
	}

	public GameNetworkMatchTurret GetTurret(GameNetworkParticipant participant)
	{
		GameNetworkMatchTurret turret = null;
		if (MatchData != null && participant != null)
		{
			turret = MatchData.GetParticipantTurret(participant);
		}
		return turret;
	}

	public void SetTurret(GameNetworkParticipant participant, Turret turret)
	{
		if (MatchData == null || participant == null ||
			turret == null)
		{
			return;
		}
		ArchiveController archiveController = ArchiveController.SharedController;
		// Only the archive items of the turret's sorted blocks are recorded, and they replace any
		// turret saved earlier for that participant.
		GameNetworkMatchTurret internalTurret = new GameNetworkMatchTurret();
		foreach (Block block in turret.LoadSortedBlocks())
		{
			BlockArchiveItem blockArchiveItem = archiveController.GetBlockItem(block.Prefab);
			internalTurret.SelectedBlocks.Add(blockArchiveItem);
		}
		MatchData.SetParticipantTurret(participant, internalTurret);
		SetDataNeedsReload();
	}
	
	private void DeserializeData()
	{
		ByteArrayJSONSerializer jsonSerializer = new ByteArrayJSONSerializer();
		jsonSerializer.Data = data;
		JSONObject representation = jsonSerializer.Deserialize();
		// A null representation starts a new Build-phase match instead of being decoded.
		if (DidSetupNewData(representation))
		{
			return;
		}
		MatchDataJSONAdapter jsonAdapter = new MatchDataJSONAdapter();
		jsonAdapter.Match = this;
		this.matchData = jsonAdapter.GetModel(representation);
		// After decoding, the local player's archive is added if the received data lacked it.
		SetupLocalPlayerArchiveIfNeeded();
	}

	private bool DidSetupNewData(JSONObject representation)
	{
		bool firstTime = representation == null;
		if (firstTime)
		{
			matchData = new GameNetworkMatchData();
			matchData.CurrentPhase = MatchPhase.Build;
			SetDataNeedsReload();
		}
		return firstTime;
	}

	private void SetupLocalPlayerArchiveIfNeeded()
	{
		if (MatchData == null ||
			LocalParticipant == null ||
			MatchData.GetParticipantArchive(LocalParticipant) != null)
		{
			return;
		}
		// Stores the shared controller's current archive for the local participant and marks the
		// bytes stale, so the next Data read includes it.
		MatchData.SetParticipantArchive(LocalParticipant,
			ArchiveController.SharedController.Archive);
		SetDataNeedsReload();
	}
	
	private byte[] SerializeData()
	{
		if (MatchData == null)
		{
			return null;
		}
		// Runs before encoding so the bytes carry the local archive. It may null data, but Data's
		// getter assigns the result after this returns, so the fresh bytes are still cached.
		SetupLocalPlayerArchiveIfNeeded();
		MatchDataJSONAdapter jsonAdapter = new MatchDataJSONAdapter();
		jsonAdapter.Match = this;
		JSONObject representation = jsonAdapter.GetRepresentation(MatchData);
		ByteArrayJSONSerializer jsonSerializer = new ByteArrayJSONSerializer();
		jsonSerializer.Serialize(representation);
		return jsonSerializer.Data;
	}
}
