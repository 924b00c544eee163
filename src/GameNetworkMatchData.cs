/*
 * Holds the shared state of one match: the phase and, for each participant, the archive, chosen
 * turret and battle results. Lookups by participant create an entry on first use, so even getters
 * can grow the list. Build and Battle count as done only once at least two entries exist and every
 * entry meets its threshold. Each participant's outcome comes from comparing its wins against all
 * its other results.
 */
using System.Collections.Generic;

public class GameNetworkMatchData
{
	public GameNetworkMatchData()
	{
	}

	private GameNetworkMatch.MatchPhase currentPhase;
	public GameNetworkMatch.MatchPhase CurrentPhase
	{
		get
		{
			return currentPhase;
		}
		set
		{
			this.currentPhase = value;
		}
	}
	
	private List<GameNetworkMatchParticipantData> participantsData;
	public List<GameNetworkMatchParticipantData> ParticipantsData
	{
		get
		{
			return participantsData ?? (participantsData = new List<GameNetworkMatchParticipantData>());
		}
	}

	public bool IsBuildingDone
	{
		get
		{
			// With fewer than two entries, building is not done whatever the blocks are.
			if (ParticipantsData.Count < 2)
			{
				return false;
			}
			foreach (GameNetworkMatchParticipantData participantData in ParticipantsData)
			{
				if (participantData == null ||
					participantData.Turret == null ||
					participantData.Turret.SelectedBlocks.Count < 5)
				{
					return false;
				}
			}
			return true;
		}
	}

	public bool IsBattleDone
	{
		get
		{
			if (ParticipantsData.Count < 2)
			{
				return false;
			}
			foreach (GameNetworkMatchParticipantData participantData in ParticipantsData)
			{
				if (participantData == null ||
					participantData.BattleResults == null ||
					participantData.BattleResults.Count < 2)
				{
					return false;
				}
			}
			return true;
		}
	}
	
	public GameNetworkMatchParticipantData GetParticipantData(GameNetworkParticipant
		participant)
	{
		if (participant == null)
		{
			return null;
		}
		// Entries are matched with participant.Equals against each stored Participant.
		GameNetworkMatchParticipantData participantData = GetParticipantDataNoAdditions(participant);
		if (participantData == null)
		{
			// A missing entry is created and appended, so even a read such as
			// GetParticipantArchive adds the participant and ParticipantsData grows by one.
			participantData = new GameNetworkMatchParticipantData();
			participantData.Participant = participant;
			ParticipantsData.Add(participantData);
		}
		return participantData;
	}
	
	private GameNetworkMatchParticipantData GetParticipantDataNoAdditions(
		GameNetworkParticipant participant)
	{
		if (participant == null)
		{
			return null;
		}
		foreach (GameNetworkMatchParticipantData participantData in ParticipantsData)
		{
			if (participantData != null &&
				participant.Equals(participantData.Participant))
			{
				return participantData;
			}
		}
		return null;
	}
	
	public void AddParticipantData(GameNetworkMatchParticipantData participantData)
	{
		// An entry whose participant already has data is dropped, which keeps one entry per
		// participant.
		if (participantData == null ||
			ContainsParticipantData(participantData.Participant))
		{
			return;
		}
		ParticipantsData.Add(participantData);
	}
	
	public bool ContainsParticipantData(GameNetworkParticipant participant)
	{
		return GetParticipantDataNoAdditions(participant) != null;
	}

	public Archive GetParticipantArchive(GameNetworkParticipant participant)
	{
		GameNetworkMatchParticipantData participantData = GetParticipantData(participant);
		if (participantData == null)
		{
			return null;
		}
		return participantData.Archive;
	}
	
	public void SetParticipantArchive(GameNetworkParticipant participant, Archive archive)
	{
		GameNetworkMatchParticipantData participantData = GetParticipantData(participant);
		if (participantData == null)
		{
			return;
		}
		participantData.Archive = archive;
	}
	
	public GameNetworkMatchTurret GetParticipantTurret(GameNetworkParticipant participant)
	{
		GameNetworkMatchParticipantData participantData = GetParticipantData(participant);
		if (participantData == null)
		{
			return null;
		}
		return participantData.Turret;
	}
	
	public void SetParticipantTurret(GameNetworkParticipant participant, GameNetworkMatchTurret
		turret)
	{
		GameNetworkMatchParticipantData participantData = GetParticipantData(participant);
		if (participantData == null)
		{
			return;
		}
		participantData.Turret = turret;
	}

	public List<GameNetworkBattleResult> GetParticipantBattleResults(GameNetworkParticipant
		participant)
	{
		GameNetworkMatchParticipantData participantData = GetParticipantData(participant);
		if (participantData == null)
		{
			return null;
		}
		return participantData.BattleResults;
	}

	public void CalculateOutcomes()
	{
		foreach (GameNetworkMatchParticipantData participantData in ParticipantsData)
		{
			if (participantData == null || participantData.Participant == null)
			{
				continue;
			}
			CalculateOutcome(participantData.Participant);
		}
	}

	private void CalculateOutcome(GameNetworkParticipant participant)
	{
		List<GameNetworkBattleResult> battleResults = GetParticipantBattleResults(participant);
		int numberOfVictories = 0;
		int numberOfLosses = 0;
		// Every result other than Won counts as a loss.
		foreach (GameNetworkBattleResult battleResult in battleResults)
		{
			if (battleResult.BattleOutcome == GameNetworkBattleResult.Outcome.Won)
			{
				numberOfVictories++;
			}
			else
			{
				numberOfLosses++;
			}
		}
		// Example: 2 wins and 1 loss give Won, 1 and 1 give Tied, and 0 and 2 give Lost. With no
		// results, 0 equals 0, so the outcome is Tied.
		if (numberOfVictories > numberOfLosses)
		{
			participant.Outcome = GameNetworkParticipant.MatchOutcome.Won;
		}
		else if (numberOfVictories == numberOfLosses)
		{
			participant.Outcome = GameNetworkParticipant.MatchOutcome.Tied;
		}
		else
		{
			participant.Outcome = GameNetworkParticipant.MatchOutcome.Lost;
		}
	}

	public int GetTotalValor(GameNetworkParticipant participant)
	{
		if (participant == null)
		{
			return 0;
		}
		int totalValor = 0;
		// Like the other lookups, this creates an empty entry for an unknown participant, which
		// then totals 0.
		List<GameNetworkBattleResult> battleResults = GetParticipantBattleResults(participant);
		foreach (GameNetworkBattleResult battleResult in battleResults)
		{
			totalValor += battleResult.ValorPointReward;
		}
		return totalValor;
	}
}
