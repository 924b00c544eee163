// Part of the stand-in for the Prime31 Google Play Game Services plug-in, not the real library: the
// store that plays Google's servers. One JSON file, playgames-store.json, in the folder named by the
// setting PLAYGAMES_STORE_DIR (default ~/.playgames-standin), holds the players who signed in (id and
// name), the turn-based matches, the unlocked achievements and the best score of each player on each
// leaderboard. Every call reads the file afresh under a lock file (playgames-store.json.lock, made with
// create-new so that it works across processes) and writes it back when it changed something, so all
// processes on this machine share one service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Prime31
{
	/// <summary>
	/// Read and Update both go through Access, which takes an in-process monitor and then a lock
	/// file opened with CreateNew. It loads the file, where a missing or blank file gives an empty
	/// store and JSON that cannot be parsed gives an IOException. It then runs the callback and
	/// saves only for Update, and it closes and deletes the lock file even when the callback
	/// throws. While waiting, a lock file whose last write is over 30 seconds old is deleted, and
	/// after 20 seconds of waiting the call throws an IOException. The player, match, achievement
	/// and score helpers change only the StoreData they are handed, so callers run them inside
	/// Update for the change to be written back. The turn helpers report a refused change as an
	/// error string, not an exception, and Update still saves the data then.
	/// </summary>
	internal static class PlayGamesStandInStore
	{
		#region Settings

		private const string StoreDirectorySetting = "PLAYGAMES_STORE_DIR";

		private const string DefaultStoreDirectoryName = ".playgames-standin";

		private const string StoreFileName = "playgames-store.json";

		private const double LockTimeoutSeconds = 20.0;

		/// <summary>
		/// A lock file older than this is taken to be left behind by a process that died while holding it.
		/// </summary>
		private const double StaleLockSeconds = 30.0;

		private static readonly object processLock = new object();

		internal static string StoreDirectory
		{
			get
			{
				string directory = Environment.GetEnvironmentVariable(StoreDirectorySetting);

				if (!string.IsNullOrEmpty(directory))
				{
					return directory;
				}

				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

				if (string.IsNullOrEmpty(home))
				{
					home = Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath();
				}

				return Path.Combine(home, DefaultStoreDirectoryName);
			}
		}

		#endregion

		#region Kept data

		internal class StoreData
		{
			public Dictionary<string, string> players = new Dictionary<string, string>();

			public List<StoredMatch> matches = new List<StoredMatch>();

			/// <summary>
			/// Player id to the ids of the achievements that player unlocked.
			/// </summary>
			public Dictionary<string, List<string>> achievements = new Dictionary<string, List<string>>();

			/// <summary>
			/// Leaderboard id to player id to that player's best score.
			/// </summary>
			public Dictionary<string, Dictionary<string, StoredScore>> scores = new Dictionary<string, Dictionary<string, StoredScore>>();
		}

		internal class StoredMatch
		{
			public string matchId;

			public int variant;

			public long exclusiveBitmask;

			public int capacity;

			public bool finished;

			public string pendingParticipantId;

			public byte[] data;

			public List<StoredParticipant> participants = new List<StoredParticipant>();

			public List<string> dismissedBy = new List<string>();

			public DateTime created;
		}

		internal class StoredParticipant
		{
			public string participantId;

			public string playerId;

			[JsonConverter(typeof(StringEnumConverter))]
			public GameNetworkParticipant.ParticipationStatus status;

			[JsonConverter(typeof(StringEnumConverter))]
			public GPGTurnBasedParticipantResultStatus? result;
		}

		internal class StoredScore
		{
			public long score;

			public string tag;
		}

		#endregion

		#region File access

		/// <summary>
		/// Reads the store under the lock and returns what the query makes of it.
		/// </summary>
		internal static T Read<T>(Func<StoreData, T> query)
		{
			return Access(query, false);
		}

		/// <summary>
		/// Reads the store under the lock, lets the change work on it and writes it back.
		/// </summary>
		internal static T Update<T>(Func<StoreData, T> change)
		{
			return Access(change, true);
		}

		private static T Access<T>(Func<StoreData, T> work, bool write)
		{
			string directory = StoreDirectory;
			Directory.CreateDirectory(directory);

			string path = Path.Combine(directory, StoreFileName);
			string lockPath = path + ".lock";

			lock (processLock)
			{
				FileStream lockFile = AcquireLock(lockPath);

				try
				{
					StoreData data = Load(path);
					T result = work(data);

					if (write)
					{
						Save(path, data);
					}

					return result;
				}
				finally
				{
					lockFile.Dispose();
					TryDelete(lockPath);
				}
			}
		}

		private static FileStream AcquireLock(string lockPath)
		{
			DateTime giveUp = DateTime.UtcNow.AddSeconds(LockTimeoutSeconds);

			while (true)
			{
				try
				{
					return new FileStream(lockPath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
				}
				catch (IOException)
				{
					if (DateTime.UtcNow > giveUp)
					{
						throw new IOException("the store is locked by another process (" + lockPath + ")");
					}

					BreakStaleLock(lockPath);
					Thread.Sleep(5);
				}
			}
		}

		private static void BreakStaleLock(string lockPath)
		{
			try
			{
				if (File.Exists(lockPath) && (DateTime.UtcNow - File.GetLastWriteTimeUtc(lockPath)).TotalSeconds > StaleLockSeconds)
				{
					File.Delete(lockPath);
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		private static void TryDelete(string path)
		{
			try
			{
				File.Delete(path);
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		private static StoreData Load(string path)
		{
			if (!File.Exists(path))
			{
				return new StoreData();
			}

			string json = File.ReadAllText(path, Encoding.UTF8);

			if (string.IsNullOrWhiteSpace(json))
			{
				return new StoreData();
			}

			StoreData data;

			try
			{
				data = JsonConvert.DeserializeObject<StoreData>(json);
			}
			catch (JsonException exception)
			{
				throw new IOException("the store file " + path + " is not readable: " + exception.Message);
			}

			return Complete(data ?? new StoreData());
		}

		/// <summary>
		/// Fills in the lists and maps that a hand-edited or older file may lack.
		/// </summary>
		private static StoreData Complete(StoreData data)
		{
			data.players = data.players ?? new Dictionary<string, string>();
			data.matches = data.matches ?? new List<StoredMatch>();
			data.achievements = data.achievements ?? new Dictionary<string, List<string>>();
			data.scores = data.scores ?? new Dictionary<string, Dictionary<string, StoredScore>>();

			data.matches.RemoveAll(match => match == null);

			foreach (StoredMatch match in data.matches)
			{
				match.participants = match.participants ?? new List<StoredParticipant>();
				match.participants.RemoveAll(participant => participant == null);
				match.dismissedBy = match.dismissedBy ?? new List<string>();
			}

			return data;
		}

		private static void Save(string path, StoreData data)
		{
			File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented), new UTF8Encoding(false));
		}

		#endregion

		#region Players

		internal static void RegisterPlayer(StoreData data, string playerId, string playerName)
		{
			data.players[playerId] = playerName;
		}

		internal static string GetPlayerName(StoreData data, string playerId)
		{
			string playerName;

			return data.players.TryGetValue(playerId, out playerName) ? (playerName ?? playerId) : null;
		}

		#endregion

		#region Matches

		internal static StoredMatch FindMatch(StoreData data, string matchId)
		{
			if (string.IsNullOrEmpty(matchId))
			{
				return null;
			}

			return data.matches.FirstOrDefault(match => match.matchId == matchId);
		}

		internal static StoredParticipant FindParticipantOfPlayer(StoredMatch match, string playerId)
		{
			return match.participants.FirstOrDefault(participant => participant.playerId == playerId);
		}

		private static StoredParticipant FindParticipant(StoredMatch match, string participantId)
		{
			return match.participants.FirstOrDefault(participant => participant.participantId == participantId);
		}

		internal static List<GPGTurnBasedMatch> GetPlayerMatches(StoreData data, string playerId)
		{
			return data.matches
				.Where(match => FindParticipantOfPlayer(match, playerId) != null && !match.dismissedBy.Contains(playerId))
				.OrderBy(match => match.created)
				.Select(match => ToMatch(data, match))
				.ToList();
		}

		/// <summary>
		/// A match waits for an opponent while it is not finished, has room left, nobody dismissed it
		/// and everybody in it is still active.
		/// </summary>
		private static bool WaitsForOpponent(StoredMatch match, string playerId, int capacity, long exclusiveBitmask, int variant)
		{
			return !match.finished &&
				match.variant == variant &&
				match.exclusiveBitmask == exclusiveBitmask &&
				match.capacity == capacity &&
				match.participants.Count < match.capacity &&
				match.dismissedBy.Count == 0 &&
				FindParticipantOfPlayer(match, playerId) == null &&
				match.participants.All(participant => participant.status == GameNetworkParticipant.ParticipationStatus.Active);
		}

		internal static StoredMatch JoinOrCreateMatch(StoreData data, string playerId, int capacity, long exclusiveBitmask, int variant)
		{
			StoredMatch match = data.matches
				.Where(candidate => WaitsForOpponent(candidate, playerId, capacity, exclusiveBitmask, variant))
				.OrderBy(candidate => candidate.created)
				.FirstOrDefault();

			if (match == null)
			{
				match = new StoredMatch();
				match.matchId = "match-" + Guid.NewGuid().ToString("N");
				match.variant = variant;
				match.exclusiveBitmask = exclusiveBitmask;
				match.capacity = capacity;
				match.created = DateTime.UtcNow;

				data.matches.Add(match);
			}

			StoredParticipant participant = new StoredParticipant();
			participant.participantId = "p_" + (match.participants.Count + 1);
			participant.playerId = playerId;
			participant.status = GameNetworkParticipant.ParticipationStatus.Active;

			match.participants.Add(participant);

			// The creator plays first; a player who joins takes a turn that was left to the opponent
			// still to join.
			if (string.IsNullOrEmpty(match.pendingParticipantId))
			{
				match.pendingParticipantId = participant.participantId;
			}

			return match;
		}

		internal static string TakeTurn(StoredMatch match, StoredParticipant participant, byte[] matchData, string nextParticipantId)
		{
			string error = CheckTurn(match, participant);

			if (error != null)
			{
				return error;
			}

			if (string.IsNullOrEmpty(nextParticipantId))
			{
				if (match.participants.Count >= match.capacity)
				{
					return "no next participant was named in match " + match.matchId + ", which has no room left for an opponent";
				}

				nextParticipantId = null;
			}
			else if (FindParticipant(match, nextParticipantId) == null)
			{
				return "participant " + nextParticipantId + " is not in match " + match.matchId;
			}

			match.data = Copy(matchData);
			match.pendingParticipantId = nextParticipantId;

			return null;
		}

		internal static string FinishMatch(StoredMatch match, StoredParticipant participant, byte[] matchData, List<GPGTurnBasedParticipantResult> results)
		{
			string error = CheckTurn(match, participant);

			if (error != null)
			{
				return error;
			}

			if (results != null)
			{
				foreach (GPGTurnBasedParticipantResult result in results)
				{
					if (result == null || FindParticipant(match, result.participantId) == null)
					{
						return "a result names no participant of match " + match.matchId;
					}
				}
			}

			match.data = Copy(matchData);
			match.pendingParticipantId = null;
			match.finished = true;

			foreach (StoredParticipant each in match.participants)
			{
				each.status = GameNetworkParticipant.ParticipationStatus.Done;
			}

			if (results != null)
			{
				foreach (GPGTurnBasedParticipantResult result in results)
				{
					FindParticipant(match, result.participantId).result = result.status;
				}
			}

			return null;
		}

		private static string CheckTurn(StoredMatch match, StoredParticipant participant)
		{
			if (match.finished)
			{
				return "match " + match.matchId + " is finished";
			}

			if (match.pendingParticipantId != participant.participantId)
			{
				return "it is not the local player's turn in match " + match.matchId;
			}

			return null;
		}

		internal static GPGTurnBasedMatch ToMatch(StoreData data, StoredMatch stored)
		{
			GPGTurnBasedMatch match = new GPGTurnBasedMatch();
			match.matchId = stored.matchId;
			match.pendingParticipantId = stored.pendingParticipantId;
			match.matchData = Copy(stored.data);
			match.players = new List<GPGTurnBasedParticipant>();

			foreach (StoredParticipant storedParticipant in stored.participants)
			{
				GPGPlayerInfo player = new GPGPlayerInfo();
				player.playerId = storedParticipant.playerId;
				player.name = GetPlayerName(data, storedParticipant.playerId) ?? storedParticipant.playerId;

				GPGTurnBasedParticipant participant = new GPGTurnBasedParticipant();
				participant.participantId = storedParticipant.participantId;
				participant.player = player;
				participant.status = storedParticipant.status;

				match.players.Add(participant);
			}

			return match;
		}

		private static byte[] Copy(byte[] bytes)
		{
			return bytes == null ? null : (byte[])bytes.Clone();
		}

		#endregion

		#region Achievements and leaderboards

		internal static void UnlockAchievement(StoreData data, string playerId, string achievementId)
		{
			List<string> unlocked;

			if (!data.achievements.TryGetValue(playerId, out unlocked) || unlocked == null)
			{
				unlocked = new List<string>();
				data.achievements[playerId] = unlocked;
			}

			if (!unlocked.Contains(achievementId))
			{
				unlocked.Add(achievementId);
			}
		}

		/// <summary>
		/// Keeps the player's best (highest) score on the leaderboard with its tag.
		/// </summary>
		internal static void SubmitScore(StoreData data, string playerId, string leaderboardId, long score, string tag)
		{
			Dictionary<string, StoredScore> leaderboard;

			if (!data.scores.TryGetValue(leaderboardId, out leaderboard) || leaderboard == null)
			{
				leaderboard = new Dictionary<string, StoredScore>();
				data.scores[leaderboardId] = leaderboard;
			}

			StoredScore best;

			if (leaderboard.TryGetValue(playerId, out best) && best != null && best.score >= score)
			{
				return;
			}

			StoredScore submitted = new StoredScore();
			submitted.score = score;
			submitted.tag = tag;

			leaderboard[playerId] = submitted;
		}

		internal static string DescribeAchievements(StoreData data, string playerId, string playerName)
		{
			StringBuilder text = new StringBuilder();
			text.Append("[Play Games stand-in] Achievements of " + playerName + " (" + playerId + "):");

			List<string> unlocked;

			if (!data.achievements.TryGetValue(playerId, out unlocked) || unlocked == null || unlocked.Count == 0)
			{
				text.Append(" none unlocked");
				return text.ToString();
			}

			foreach (string achievementId in unlocked)
			{
				text.AppendLine();
				text.Append("  unlocked: " + achievementId);
			}

			return text.ToString();
		}

		internal static string DescribeLeaderboards(StoreData data)
		{
			StringBuilder text = new StringBuilder();
			text.Append("[Play Games stand-in] Leaderboards:");

			if (data.scores.Count == 0)
			{
				text.Append(" no scores submitted");
				return text.ToString();
			}

			foreach (KeyValuePair<string, Dictionary<string, StoredScore>> leaderboard in data.scores.OrderBy(entry => entry.Key))
			{
				text.AppendLine();
				text.Append("  " + leaderboard.Key + ":");

				if (leaderboard.Value == null)
				{
					continue;
				}

				int rank = 0;

				foreach (KeyValuePair<string, StoredScore> entry in leaderboard.Value.Where(pair => pair.Value != null).OrderByDescending(pair => pair.Value.score))
				{
					rank++;
					text.AppendLine();
					text.Append("    " + rank + ". " + (GetPlayerName(data, entry.Key) ?? entry.Key) + " (" + entry.Key + "): " + entry.Value.score);

					if (!string.IsNullOrEmpty(entry.Value.tag))
					{
						text.Append(" [" + entry.Value.tag + "]");
					}
				}
			}

			return text.ToString();
		}

		#endregion
	}
}
