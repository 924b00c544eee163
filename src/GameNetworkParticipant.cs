/*
 * Base for one player's place in a match, pairing the player with a status, an outcome and a
 * last-turn time. Subclasses supply setup and match ending.
 */
using System;

public abstract class GameNetworkParticipant
{
	public abstract void SetupInfo();
	public abstract void EndMatch();

	private GameNetworkPlayer player;
	public GameNetworkPlayer Player
	{
		get
		{
			return player;
		}
		set
		{
			player = value;
		}
	}

	public enum ParticipationStatus
	{
		None = 0,
		Invited = 1,
		Declined = 2,
		Matching = 3,
		Active = 4,
		Done = 5
	}
	private ParticipationStatus status;
	public ParticipationStatus Status
	{
		get
		{
			return status;
		}
		set
		{
			status = value;
		}
	}

	public enum MatchOutcome
	{
		None = 0,
		Quit = 1,
		Won = 2,
		Lost = 3,
		Tied = 4,
		TimeExpired = 5
	}
	private MatchOutcome outcome;
	public MatchOutcome Outcome
	{
		get
		{
			return outcome;
		}
		set
		{
			outcome = value;
		}
	}

	private DateTime lastTurnDate;
	public DateTime LastTurnDate
	{
		get
		{
			return lastTurnDate;
		}
		set
		{
			lastTurnDate = value;
		}
	}

	/// <summary>
	/// Virtual so subclasses can supply their own identifier. The base version returns the player's
	/// identifier, or null when there is no player.
	/// </summary>
	public virtual string ParticipantIdentifier
	{
		get
		{
			return Player == null ? null : Player.Identifier;
		}
	}
}
