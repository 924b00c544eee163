// Stand-in for the Prime31 Google Play Game Services plug-in (namespace Prime31: PlayGameServices,
// GPGManager, GPGTurnBasedManager, GPGTurnBasedMultiplayer and their data types), not the real library.
// Google's service cannot be reached here, so this one plays it on this machine:
// - Sign-in: authenticate signs the local player in at once. The local player's id and name come from
//   the settings PLAYGAMES_PLAYER_ID and PLAYGAMES_PLAYER_NAME (defaults "player1" and "Player 1"), so
//   two processes with different settings are two players; a test may change them with
//   PlayGameServices.TestSetLocalPlayer.
// - Players, turn-based matches, unlocked achievements and submitted scores are kept in one JSON file
//   in the folder named by PLAYGAMES_STORE_DIR (default ~/.playgames-standin), read afresh on every
//   call, so every process on this machine sees the same service (see PlayGamesStandInStore).
// - Matches: createMatchProgrammatically puts the caller into another player's match that waits for
//   an opponent, else creates one; takeTurn sends the match data and the next participant (none: the
//   turn waits for the opponent still to join); finishMatch ends the match with each participant's
//   result; dismissMatch takes the match off this player's list. loadAllMatches lists this player's
//   matches that this player has not dismissed.
// - showAchievements and showLeaderboards print what is kept to the standard output.
// Every event is raised at once, inside the call that causes it, on the caller's thread.
using System;
using System.Collections.Generic;
using System.Text;

namespace Prime31
{
	public enum GPGToastPlacement
	{
		Top
	}

	public class GPGPlayerInfo
	{
		public string playerId;

		public string name;
	}

	public static class PlayGameServices
	{
		#region Settings

		private const string PlayerIdSetting = "PLAYGAMES_PLAYER_ID";

		private const string PlayerNameSetting = "PLAYGAMES_PLAYER_NAME";

		private const string DefaultPlayerId = "player1";

		private const string DefaultPlayerName = "Player 1";

		#endregion

		#region Stand-in state

		private static bool signedIn;

		private static string testPlayerId;

		private static string testPlayerName;

		private static GPGToastPlacement toastPlacement;

		private static int toastOffset;

		#endregion

		#region Local player

		internal static string LocalPlayerId
		{
			get
			{
				if (!string.IsNullOrEmpty(testPlayerId))
				{
					return testPlayerId;
				}

				string playerId = Environment.GetEnvironmentVariable(PlayerIdSetting);

				return string.IsNullOrEmpty(playerId) ? DefaultPlayerId : playerId;
			}
		}

		internal static string LocalPlayerName
		{
			get
			{
				if (!string.IsNullOrEmpty(testPlayerId))
				{
					return string.IsNullOrEmpty(testPlayerName) ? testPlayerId : testPlayerName;
				}

				string playerName = Environment.GetEnvironmentVariable(PlayerNameSetting);

				if (!string.IsNullOrEmpty(playerName))
				{
					return playerName;
				}

				// Without a name setting a player of its own id is named by that id.
				return LocalPlayerId == DefaultPlayerId ? DefaultPlayerName : LocalPlayerId;
			}
		}

		internal static bool IsSignedIn
		{
			get
			{
				return signedIn;
			}
		}

		/// <summary>
		/// For tests and hosts only: makes the given player the local one (a null id goes back to the
		/// settings). The previous player is signed out; authenticate signs the new one in.
		/// </summary>
		public static void TestSetLocalPlayer(string playerId, string playerName)
		{
			testPlayerId = playerId;
			testPlayerName = playerName;
			signedIn = false;
		}

		#endregion

		#region Sign-in

		public static void setAchievementToastSettings(GPGToastPlacement placement, int offset)
		{
			// Kept only: the stand-in shows no toasts.
			toastPlacement = placement;
			toastOffset = offset;
		}

		public static void authenticate()
		{
			string playerId = LocalPlayerId;
			string playerName = LocalPlayerName;
			string error = null;

			try
			{
				PlayGamesStandInStore.Update(data =>
				{
					PlayGamesStandInStore.RegisterPlayer(data, playerId, playerName);
					return true;
				});
			}
			catch (Exception exception)
			{
				error = "Play Games stand-in: sign-in failed, " + exception.Message;
			}

			if (error != null)
			{
				signedIn = false;
				GPGManager.RaiseAuthenticationFailed(error);
				return;
			}

			signedIn = true;
			GPGManager.RaiseAuthenticationSucceeded(playerId);
		}

		public static bool isSignedIn()
		{
			return signedIn;
		}

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			if (!signedIn)
			{
				return null;
			}

			GPGPlayerInfo info = new GPGPlayerInfo();
			info.playerId = LocalPlayerId;
			info.name = LocalPlayerName;

			return info;
		}

		#endregion

		#region Players

		public static void loadPlayer(string playerId)
		{
			GPGPlayerInfo info = null;
			string error = null;

			if (!signedIn)
			{
				error = "Play Games stand-in: not signed in";
			}
			else if (string.IsNullOrEmpty(playerId))
			{
				error = "Play Games stand-in: no player id";
			}
			else if (playerId == LocalPlayerId)
			{
				info = getLocalPlayerInfo();
			}
			else
			{
				try
				{
					string playerName = PlayGamesStandInStore.Read(data => PlayGamesStandInStore.GetPlayerName(data, playerId));

					if (playerName == null)
					{
						error = "Play Games stand-in: unknown player " + playerId;
					}
					else
					{
						info = new GPGPlayerInfo();
						info.playerId = playerId;
						info.name = playerName;
					}
				}
				catch (Exception exception)
				{
					error = "Play Games stand-in: loading player " + playerId + " failed, " + exception.Message;
				}
			}

			GPGManager.RaiseLoadPlayerCompleted(info, error);
		}

		#endregion

		#region Achievements and leaderboards

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			if (!signedIn || string.IsNullOrEmpty(achievementId))
			{
				return;
			}

			string playerId = LocalPlayerId;
			string playerName = LocalPlayerName;

			TryUpdate("unlocking achievement " + achievementId, data =>
			{
				PlayGamesStandInStore.RegisterPlayer(data, playerId, playerName);
				PlayGamesStandInStore.UnlockAchievement(data, playerId, achievementId);
			});
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			if (!signedIn || string.IsNullOrEmpty(leaderboardId))
			{
				return;
			}

			string playerId = LocalPlayerId;
			string playerName = LocalPlayerName;

			TryUpdate("submitting a score to " + leaderboardId, data =>
			{
				PlayGamesStandInStore.RegisterPlayer(data, playerId, playerName);
				PlayGamesStandInStore.SubmitScore(data, playerId, leaderboardId, score, scoreTag);
			});
		}

		public static void showAchievements()
		{
			if (!signedIn)
			{
				Console.WriteLine("[Play Games stand-in] Achievements: not signed in");
				return;
			}

			string playerId = LocalPlayerId;

			try
			{
				Console.WriteLine(PlayGamesStandInStore.Read(data => PlayGamesStandInStore.DescribeAchievements(data, playerId, LocalPlayerName)));
			}
			catch (Exception exception)
			{
				Console.WriteLine("[Play Games stand-in] Achievements could not be read: " + exception.Message);
			}
		}

		public static void showLeaderboards()
		{
			if (!signedIn)
			{
				Console.WriteLine("[Play Games stand-in] Leaderboards: not signed in");
				return;
			}

			try
			{
				Console.WriteLine(PlayGamesStandInStore.Read(data => PlayGamesStandInStore.DescribeLeaderboards(data)));
			}
			catch (Exception exception)
			{
				Console.WriteLine("[Play Games stand-in] Leaderboards could not be read: " + exception.Message);
			}
		}

		/// <summary>
		/// The plug-in answers these calls with no event, so a failure to keep them is only printed.
		/// </summary>
		private static void TryUpdate(string what, Action<PlayGamesStandInStore.StoreData> change)
		{
			try
			{
				PlayGamesStandInStore.Update(data =>
				{
					change(data);
					return true;
				});
			}
			catch (Exception exception)
			{
				Console.Error.WriteLine("[Play Games stand-in] " + what + " failed: " + exception.Message);
			}
		}

		#endregion
	}

	public static class GPGManager
	{
		#region Events

		public static event Action<string> authenticationSucceededEvent;

		public static event Action<string> authenticationFailedEvent;

		public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;

		#endregion

		#region Raising (used by the stand-in only)

		internal static void RaiseAuthenticationSucceeded(string playerId)
		{
			EventUtilities.Notify(authenticationSucceededEvent, playerId);
		}

		internal static void RaiseAuthenticationFailed(string error)
		{
			EventUtilities.Notify(authenticationFailedEvent, error);
		}

		internal static void RaiseLoadPlayerCompleted(GPGPlayerInfo info, string error)
		{
			EventUtilities.Notify(loadPlayerCompletedEvent, info, error);
		}

		#endregion
	}

	#region Turn-based data

	public class GPGTurnBasedParticipant
	{
		public string participantId;

		public GPGPlayerInfo player;

		public GameNetworkParticipant.ParticipationStatus status;
	}

	public enum GPGTurnBasedParticipantResultStatus
	{
		NONE,
		WINNER,
		LOSER,
		TIED,
		QUIT
	}

	public class GPGTurnBasedParticipantResult
	{
		internal readonly string participantId;

		internal readonly GPGTurnBasedParticipantResultStatus status;

		public GPGTurnBasedParticipantResult(string participantId, GPGTurnBasedParticipantResultStatus status)
		{
			this.participantId = participantId;
			this.status = status;
		}
	}

	/// <summary>
	/// A copy of a match as kept when the event was raised; later changes come in a new copy.
	/// </summary>
	public class GPGTurnBasedMatch
	{
		public string matchId;

		public List<GPGTurnBasedParticipant> players;

		/// <summary>
		/// The participant whose turn it is; null when the turn waits for an opponent to join or the
		/// match is finished.
		/// </summary>
		public string pendingParticipantId;

		public byte[] matchData;
	}

	#endregion

	public static class GPGTurnBasedManager
	{
		#region Events

		public static event Action<bool, string, List<GPGTurnBasedMatch>> loadMatchesCompletedEvent;

		public static event Action<GPGTurnBasedMatch> matchChangedEvent;

		public static event Action<string> matchFailedEvent;

		#endregion

		#region Raising (used by the stand-in only)

		internal static void RaiseLoadMatchesCompleted(bool success, string error, List<GPGTurnBasedMatch> matches)
		{
			EventUtilities.Notify(loadMatchesCompletedEvent, success, error, matches);
		}

		internal static void RaiseMatchChanged(GPGTurnBasedMatch match)
		{
			EventUtilities.Notify(matchChangedEvent, match);
		}

		internal static void RaiseMatchFailed(string error)
		{
			EventUtilities.Notify(matchFailedEvent, error);
		}

		#endregion
	}

	public static class GPGTurnBasedMultiplayer
	{
		#region Matchmaking

		/// <summary>
		/// Puts the local player into the oldest match of another player that waits for an opponent
		/// (same variant and bitmask, room left, dismissed by nobody), else creates a match of
		/// 1 + maxAutoMatchPlayers players with the local player's turn first. Answers matchChangedEvent
		/// with the match, or matchFailedEvent.
		/// </summary>
		public static void createMatchProgrammatically(int minAutoMatchPlayers, int maxAutoMatchPlayers, long exclusiveBitmask, int variant)
		{
			if (!PlayGameServices.IsSignedIn)
			{
				GPGTurnBasedManager.RaiseMatchFailed("Play Games stand-in: not signed in");
				return;
			}

			if (minAutoMatchPlayers < 1 || maxAutoMatchPlayers < minAutoMatchPlayers)
			{
				GPGTurnBasedManager.RaiseMatchFailed("Play Games stand-in: automatch needs 1 <= minAutoMatchPlayers <= maxAutoMatchPlayers");
				return;
			}

			string playerId = PlayGameServices.LocalPlayerId;
			string playerName = PlayGameServices.LocalPlayerName;

			GPGTurnBasedMatch match;

			try
			{
				match = PlayGamesStandInStore.Update(data =>
				{
					PlayGamesStandInStore.RegisterPlayer(data, playerId, playerName);
					PlayGamesStandInStore.StoredMatch stored = PlayGamesStandInStore.JoinOrCreateMatch(data, playerId, 1 + maxAutoMatchPlayers, exclusiveBitmask, variant);
					return PlayGamesStandInStore.ToMatch(data, stored);
				});
			}
			catch (Exception exception)
			{
				GPGTurnBasedManager.RaiseMatchFailed("Play Games stand-in: matchmaking failed, " + exception.Message);
				return;
			}

			GPGTurnBasedManager.RaiseMatchChanged(match);
		}

		/// <summary>
		/// Answers loadMatchesCompletedEvent with the local player's matches that the player has not
		/// dismissed, oldest first.
		/// </summary>
		public static void loadAllMatches()
		{
			if (!PlayGameServices.IsSignedIn)
			{
				GPGTurnBasedManager.RaiseLoadMatchesCompleted(false, "Play Games stand-in: not signed in", null);
				return;
			}

			string playerId = PlayGameServices.LocalPlayerId;

			List<GPGTurnBasedMatch> matches;

			try
			{
				matches = PlayGamesStandInStore.Read(data => PlayGamesStandInStore.GetPlayerMatches(data, playerId));
			}
			catch (Exception exception)
			{
				GPGTurnBasedManager.RaiseLoadMatchesCompleted(false, "Play Games stand-in: loading matches failed, " + exception.Message, null);
				return;
			}

			GPGTurnBasedManager.RaiseLoadMatchesCompleted(true, null, matches);
		}

		#endregion

		#region Turns

		/// <summary>
		/// Ends the local player's turn: keeps the data and hands the turn to the participant named
		/// (null or empty: to the opponent still to join). Answers matchChangedEvent with the match,
		/// or matchFailedEvent.
		/// </summary>
		public static void takeTurn(string matchId, byte[] matchData, string pendingParticipantId)
		{
			ChangeMatch(matchId, "taking a turn", (data, match, participant) =>
				PlayGamesStandInStore.TakeTurn(match, participant, matchData, pendingParticipantId));
		}

		/// <summary>
		/// Ends the match on the local player's turn with the final data and each participant's
		/// result; every participant is then done. Answers matchChangedEvent with the match, or
		/// matchFailedEvent.
		/// </summary>
		public static void finishMatch(string matchId, byte[] matchData, List<GPGTurnBasedParticipantResult> results)
		{
			ChangeMatch(matchId, "finishing the match", (data, match, participant) =>
				PlayGamesStandInStore.FinishMatch(match, participant, matchData, results));
		}

		/// <summary>
		/// Takes the match off the local player's list (the other players keep it). Nothing is raised
		/// on success; matchFailedEvent on failure.
		/// </summary>
		public static void dismissMatch(string matchId)
		{
			if (!PlayGameServices.IsSignedIn)
			{
				GPGTurnBasedManager.RaiseMatchFailed("Play Games stand-in: not signed in");
				return;
			}

			string playerId = PlayGameServices.LocalPlayerId;
			string error;

			try
			{
				error = PlayGamesStandInStore.Update(data =>
				{
					PlayGamesStandInStore.StoredMatch match = PlayGamesStandInStore.FindMatch(data, matchId);

					if (match == null)
					{
						return "unknown match " + matchId;
					}

					if (PlayGamesStandInStore.FindParticipantOfPlayer(match, playerId) == null)
					{
						return "the local player is not in match " + matchId;
					}

					if (!match.dismissedBy.Contains(playerId))
					{
						match.dismissedBy.Add(playerId);
					}

					return null;
				});
			}
			catch (Exception exception)
			{
				error = "dismissing the match failed, " + exception.Message;
			}

			if (error != null)
			{
				GPGTurnBasedManager.RaiseMatchFailed("Play Games stand-in: " + error);
			}
		}

		/// <summary>
		/// Runs a change of a match of the local player in the store; the change returns an error or
		/// null. Raises matchChangedEvent with the changed match, or matchFailedEvent.
		/// </summary>
		private static void ChangeMatch(string matchId, string what, Func<PlayGamesStandInStore.StoreData, PlayGamesStandInStore.StoredMatch, PlayGamesStandInStore.StoredParticipant, string> change)
		{
			if (!PlayGameServices.IsSignedIn)
			{
				GPGTurnBasedManager.RaiseMatchFailed("Play Games stand-in: not signed in");
				return;
			}

			string playerId = PlayGameServices.LocalPlayerId;
			string error = null;
			GPGTurnBasedMatch changed = null;

			try
			{
				error = PlayGamesStandInStore.Update(data =>
				{
					PlayGamesStandInStore.StoredMatch match = PlayGamesStandInStore.FindMatch(data, matchId);

					if (match == null)
					{
						return "unknown match " + matchId;
					}

					PlayGamesStandInStore.StoredParticipant participant = PlayGamesStandInStore.FindParticipantOfPlayer(match, playerId);

					if (participant == null)
					{
						return "the local player is not in match " + matchId;
					}

					string changeError = change(data, match, participant);

					if (changeError == null)
					{
						changed = PlayGamesStandInStore.ToMatch(data, match);
					}

					return changeError;
				});
			}
			catch (Exception exception)
			{
				error = what + " failed, " + exception.Message;
			}

			if (error != null)
			{
				GPGTurnBasedManager.RaiseMatchFailed("Play Games stand-in: " + error);
				return;
			}

			GPGTurnBasedManager.RaiseMatchChanged(changed);
		}

		#endregion
	}
}
