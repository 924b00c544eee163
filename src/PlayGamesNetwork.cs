/*
 * Implements the GameNetwork contract on top of the Prime31 Google Play Games plugin. Most
 * asynchronous operations subscribe to the plugin's static events just before the call and
 * unsubscribe when a result arrives. Results reach listeners through the base class's Notify
 * methods. Matchmaking is a chain: create a match, reload all matches, then announce the new
 * match. Player refreshes count completions in two fields to know when every requested player has
 * answered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Prime31;

public class PlayGamesNetwork : GameNetwork
{
	#region Properties

	/// <summary>
	/// Both are set by RefreshPlayersInfo and record the number of loadPlayer calls issued and the
	/// number of completions received so far.
	/// </summary>
	private int numberOfPlayersToLoad;
	private int numberOfLoadedPlayers;

	#endregion

	#region Object initialization

	public PlayGamesNetwork()
	{
	}

	#endregion

	#region Initialization

	public override void Initialize()
	{
		PlayGameServices.setAchievementToastSettings (GPGToastPlacement.Top, 0);

		base.Initialize();
	}

	#endregion

	#region GameNetwork

	public override GameNetworkPlayer LoadLocalPlayer()
	{
		// Returns null when signed out, so callers must handle a missing local player.
		if (!PlayGameServices.isSignedIn())
		{
			return null;
		}

		PlayGamesPlayer player = new PlayGamesPlayer();

		string playerIdentifier = PlayGameServices.getLocalPlayerInfo().playerId;

		player.Identifier = playerIdentifier;

		Debug.Log (name + ".LoadLocalPlayer() - playerIdentifier = " + player.Identifier);

		return player;
	}

	public override void AuthenticateLocalPlayer()
	{
		Debug.Log (name + ".AuthenticateLocalPlayer()");

		// Subscribing before authenticate() means a result raised right away is not missed.
		BeginListeningToPlayerAuthenticationEvents();

		PlayGameServices.authenticate();
	}

	private void BeginListeningToPlayerAuthenticationEvents ()
	{
		GPGManager.authenticationSucceededEvent += PlayGamesAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent += PlayGamesAuthenticationFailed;
	}

	private void PlayGamesAuthenticationSucceeded (string playerId)
	{
		Debug.Log (name + ".PlayGamesAuthenticationSucceeded()");

		EndListeningToPlayerAuthenticationEvents();

		NotifyLocalPlayerAuthenticated();
	}

	/// <summary>
	/// Both outcome handlers remove both subscriptions, so one attempt delivers at most one
	/// outcome.
	/// </summary>
	private void EndListeningToPlayerAuthenticationEvents ()
	{
		GPGManager.authenticationSucceededEvent -= PlayGamesAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent -= PlayGamesAuthenticationFailed;
	}

	/// <summary>
	/// Failure only logs and unsubscribes; listeners receive no error here.
	/// </summary>
	private void PlayGamesAuthenticationFailed (string error)
	{
		Debug.Log (name + ".PlayGamesAuthenticationFailed()");

		EndListeningToPlayerAuthenticationEvents();
	}

	public override void LoadAvailableMatches()
	{
		BeginListeningToMatchLoadingEvents();

		GPGTurnBasedMultiplayer.loadAllMatches();
	}

	private void BeginListeningToMatchLoadingEvents ()
	{
		GPGTurnBasedManager.loadMatchesCompletedEvent += PlayGamesMatchesLoaded;
	}

	/// <summary>
	/// Unsubscribes before processing so each request is handled once. On success, matches are
	/// merged before listeners are told.
	/// </summary>
	private void PlayGamesMatchesLoaded (bool success, string error, List<GPGTurnBasedMatch> matches)
	{
		Debug.Log (name + ".PlayGamesMatchesLoadSucceeded()");

		EndListeningToMatchLoadingEvents();

		if (success)
		{
			SetupMatches (matches);

			NotifyAvailableMatchesLoaded();
		}
		else
		{
			NotifyErrorRaised (error);
		}
	}

	private void SetupMatches (List<GPGTurnBasedMatch> matches)
	{
		if (matches == null)
		{
			return;
		}

		foreach (GPGTurnBasedMatch match in matches)
		{
			SetupMatch (match);
		}
	}

	/// <summary>
	/// Only updates matches GetMatch already resolves. It returns null, dropping the plugin match,
	/// when GetMatch finds nothing or a non-PlayGamesMatch.
	/// </summary>
	private PlayGamesMatch SetupMatch (GPGTurnBasedMatch match)
	{
		if (match == null)
		{
			return null;
		}

		PlayGamesMatch availableMatch = GetMatch (match.matchId) as PlayGamesMatch;

		if (availableMatch == null)
		{
			return null;
		}

		availableMatch.Match = match;

		return availableMatch;
	}

	private void EndListeningToMatchLoadingEvents ()
	{
		GPGTurnBasedManager.loadMatchesCompletedEvent -= PlayGamesMatchesLoaded;
	}

	/// <summary>
	/// Creates a player with only the identifier; alias and plugin data fill in when its Player is
	/// set.
	/// </summary>
	public override GameNetworkPlayer LoadPlayer(string identifier)
	{
		GameNetworkPlayer player = new PlayGamesPlayer();

		player.Identifier = identifier;

		return player;
	}

	/// <summary>
	/// Example: with three known players numberOfPlayersToLoad is 3, and the third completion,
	/// success or error, unsubscribes and triggers NotifyPlayersInfoRefreshed.
	/// </summary>
	public override void RefreshPlayersInfo()
	{
		numberOfPlayersToLoad = KnownPlayers.Keys.Count;
		numberOfLoadedPlayers = 0;

		BeginListeningToPlayerDataLoadEvents();

		foreach (string playerId in KnownPlayers.Keys)
		{
			PlayGameServices.loadPlayer(playerId);
		}
	}

	private void BeginListeningToPlayerDataLoadEvents ()
	{
		GPGManager.loadPlayerCompletedEvent += GPGPlayerLoaded;
	}

	/// <summary>
	/// Errors count toward the total, so one failed player still lets the refresh finish.
	/// Unsubscribing comes before the final notification, so a listener that starts a new refresh
	/// keeps its fresh subscription.
	/// </summary>
	private void GPGPlayerLoaded (GPGPlayerInfo playerInfo, string error)
	{
		numberOfLoadedPlayers++;

		if (numberOfLoadedPlayers == numberOfPlayersToLoad)
		{
			EndListeningToPlayerDataLoadEvents();
		}

		if (string.IsNullOrEmpty (error))
		{
			HandleRefreshPlayerInfo (playerInfo);
		}
		else
		{
			NotifyErrorRaised (error);
		}

		if (numberOfLoadedPlayers == numberOfPlayersToLoad)
		{
			NotifyPlayersInfoRefreshed ();
		}
	}

	private void EndListeningToPlayerDataLoadEvents ()
	{
		GPGManager.loadPlayerCompletedEvent -= GPGPlayerLoaded;
	}

	private void HandleRefreshPlayerInfo (GPGPlayerInfo playerInfo)
	{
		if (playerInfo == null)
		{
			return;
		}

		string playerIdentifier = playerInfo.playerId;

		if (string.IsNullOrEmpty (playerIdentifier))
		{
			return;
		}

		PlayGamesPlayer player = GetPlayer (playerIdentifier) as PlayGamesPlayer;

		if (player == null)
		{
			return;
		}

		player.Player = playerInfo;
	}

	/// <summary>
	/// Builds a match carrying only the identifier with Data cleared; SetupMatch attaches plugin
	/// state later.
	/// </summary>
	public override GameNetworkMatch LoadMatch(string identifier)
	{
		Debug.Log (name + ".LoadMatch() - identifier = " + identifier);

		GameNetworkMatch match = new PlayGamesMatch();

		match.MatchIdentifier = identifier;
		match.Data = null;

		return match;
	}

	public override void FindNewMatch()
	{
		if (!PlayGameServices.isSignedIn())
		{
			return;
		}

		BeginListeningToTurnBasedMatchMakingEvents();

		GPGTurnBasedMultiplayer.createMatchProgrammatically(1, 1, 0L, 1);
	}

	private void BeginListeningToTurnBasedMatchMakingEvents ()
	{
		GPGTurnBasedManager.matchChangedEvent += GPGTurnBasedMatchMakingSucceeded;
		GPGTurnBasedManager.matchFailedEvent += GPGTurnBasedMatchMakingFailed;
	}

	/// <summary>
	/// A match already in AvailableMatches is ignored and listening continues, so only the first
	/// unseen match ends matchmaking.
	/// </summary>
	private void GPGTurnBasedMatchMakingSucceeded (GPGTurnBasedMatch match)
	{
		if (match == null)
		{
			return;
		}

		if (ContainsMatch (match.matchId))
		{
			return;
		}

		Debug.Log (name + ".GPGTurnBasedMatchMakingSucceeded() - matchId = " + match.matchId);

		EndListeningToTurnBasedMatchMakingEvents();

		// NewMatch is null unless GetMatch already resolves this id.
		NewMatch = SetupMatch (match);

		NotifyNewMatchProcessing();

		// Uses a separate load handler so its success path can also raise NotifyNewMatchFound.
		LoadAvailableMatchesAfterMatchMaking();
	}

	/// <summary>
	/// Calls Equals on each MatchIdentifier, so every available match needs a non-null identifier.
	/// </summary>
	private bool ContainsMatch (string matchId)
	{
		foreach (GameNetworkMatch match in AvailableMatches)
		{
			if (match.MatchIdentifier.Equals (matchId))
			{
				return true;
			}
		}

		return false;
	}

	private void EndListeningToTurnBasedMatchMakingEvents ()
	{
		GPGTurnBasedManager.matchChangedEvent -= GPGTurnBasedMatchMakingSucceeded;
		GPGTurnBasedManager.matchFailedEvent -= GPGTurnBasedMatchMakingFailed;
	}

	private void LoadAvailableMatchesAfterMatchMaking ()
	{
		BeginListeningToMatchLoadingAfterMatchMakingEvents();

		GPGTurnBasedMultiplayer.loadAllMatches();
	}

	private void GPGTurnBasedMatchMakingFailed (string error)
	{
		Debug.Log (name + ".GCTurnBasedMatchMakingFailed() - error = " + error);

		EndListeningToTurnBasedMatchMakingEvents();

		NotifyErrorRaised (error);
	}

	private void BeginListeningToMatchLoadingAfterMatchMakingEvents ()
	{
		GPGTurnBasedManager.loadMatchesCompletedEvent += PlayGamesMatchesLoadAfterMatchMakingSucceeded;
	}

	/// <summary>
	/// Announces the new match after the list update, so listeners see the refreshed list.
	/// </summary>
	private void PlayGamesMatchesLoadAfterMatchMakingSucceeded (bool success, string error, List<GPGTurnBasedMatch> matches)
	{
		Debug.Log (name + ".PlayGamesMatchesLoadAfterMatchMakingSucceeded()");

		EndListeningToMatchLoadingAfterMatchMakingEvents();

		if (success)
		{
			SetupMatches (matches);

			NotifyAvailableMatchesLoaded();

			NotifyNewMatchFound();
		}
		else
		{
			NotifyErrorRaised (error);
		}
	}

	private void EndListeningToMatchLoadingAfterMatchMakingEvents ()
	{
		GPGTurnBasedManager.loadMatchesCompletedEvent -= PlayGamesMatchesLoadAfterMatchMakingSucceeded;
	}

	#endregion

	#region Achievements

	/// <summary>
	/// Unlocks by Google Play id whatever the Progress value is; Progress is only logged.
	/// </summary>
	public override void SyncAchievementCompletion (AchievementController achievement)
	{
		if (!PlayGameServices.isSignedIn() || (achievement == null))
		{
			return;
		}

		Debug.Log (name + ".SyncAchievementCompletion() " + achievement.name + ": " + achievement.Progress);

		PlayGameServices.unlockAchievement (achievement.GooglePlayIdentifier, true);
	}

	public override void ShowAchievementsView()
	{
		if (!PlayGameServices.isSignedIn())
		{
			return;
		}

		PlayGameServices.showAchievements();
	}

	#endregion

	#region Leaderboards

	public override void SyncLeaderboardScore (LeaderboardController leaderboard)
	{
		if (!PlayGameServices.isSignedIn() || (leaderboard == null))
		{
			return;
		}

		Debug.Log (name + ".SyncLeaderboardScore() " + leaderboard.name + ": " + leaderboard.Score);

		PlayGameServices.submitScore (leaderboard.GooglePlayIdentifier, leaderboard.Score, string.Empty);
	}

	public override void ShowLeaderboardsView()
	{
		if (!PlayGameServices.isSignedIn())
		{
			return;
		}

		PlayGameServices.showLeaderboards();
	}

	#endregion
}
