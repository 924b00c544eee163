/*
 * Per-participant record inside match data: the participant, its archive, its chosen turret and a
 * battle result list that is created on first read, so it is never null.
 */
using System.Collections.Generic;

public class GameNetworkMatchParticipantData
{
	public GameNetworkMatchParticipantData()
	{
	}
	
	public GameNetworkParticipant Participant
	{
		get;
		set;
	}
	
	public Archive Archive
	{
		get;
		set;
	}
	
	public GameNetworkMatchTurret Turret
	{
		get;
		set;
	}
	
	private List<GameNetworkBattleResult> battleResults;
	public List<GameNetworkBattleResult> BattleResults
	{
		get
		{
			return battleResults ?? (battleResults = new List<GameNetworkBattleResult>());
		}
	}
}
