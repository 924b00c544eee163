/*
 * Checks that match statistics and sigil inscriptions reach the Play Games store as unlocked
 * achievements and leaderboard scores. Each test first calls SignedInWithAchievements, which
 * rebuilds the world and signs the local player in; statistics are raised only after that call.
 * Results are read back from the JSON store file under PLAYGAMES_STORE_DIR. In that file,
 * achievements are listed per player and scores are keyed by leaderboard, then by player. Every
 * test ends by requiring that the engine host recorded no exceptions.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// These identifiers are shared by the scene setup and the assertions, because the store keys
	/// its entries by them.
	/// </summary>
	private const string WinsAchievement = "achievement_quickmatch_wins";
	private const string SigilsAchievement = "achievement_inscribed_sigil";
	private const string WinsLeaderboard = "leaderboard_quickmatch_wins";

	[Fact]
	public void WonQuickmatchesUnlockTheAchievementAndSubmitTheScore ()
	{
		PlayerAccount account = SignedInWithAchievements ();

		// Two won quick matches reach the wantedQuantity of 2 set in the setup, so the achievement
		// unlocks and the leaderboard score becomes 2.
		account.IncreaseMatchesStatistic (MatchConfig.MatchCategory.Quickmatch, true);
		account.IncreaseMatchesStatistic (MatchConfig.MatchCategory.Quickmatch, true);

		JObject store = PlayGamesStore ();
		// The ?. makes a missing player entry yield null, so the assertion reports a mismatch
		// instead of throwing.
		Assert.Equal (new[] { WinsAchievement }, store["achievements"]["player1"]?.ToObject<string[]> ());
		Assert.Equal (2, (long)store["scores"][WinsLeaderboard]["player1"]["score"]);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void WinsBelowTheWantedQuantityUnlockNothing ()
	{
		PlayerAccount account = SignedInWithAchievements ();

		account.IncreaseMatchesStatistic (MatchConfig.MatchCategory.Quickmatch, true);
		// Only the first call is a win; with checkWon set, the loss does not count, so the wins
		// stay at 1 and the score below is 1.
		account.IncreaseMatchesStatistic (MatchConfig.MatchCategory.Quickmatch, false);

		JObject store = PlayGamesStore ();
		// No player key at all means nothing was unlocked for player1.
		Assert.Null (store["achievements"]["player1"]);
		Assert.Equal (1, (long)store["scores"][WinsLeaderboard]["player1"]["score"]);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void InscribingASigilOnANewAccountUnlocksTheSigilsAchievement ()
	{
		// The returned account is not needed here; only the scene objects and the sign-in are.
		SignedInWithAchievements ();

		ArchiveController archive = ArchiveController.SharedController;
		// The sigil is inscribed in slot 0, and one inscription meets the wantedQuantity of 1.
		archive.Archive.SigilSession.AddInscribedSigil (archive.GetSigilItem ("sigil_1").Sigil, 0);

		Assert.Equal (new[] { SigilsAchievement }, PlayGamesStore ()["achievements"]["player1"]?.ToObject<string[]> ());
		Assert.Empty (EngineHost.Exceptions);
	}

	/// <summary>
	/// The menu's account and archive and the first scene's network objects, with an achievement for
	/// two quick match wins, one for an inscribed sigil and a leaderboard of the wins; the player
	/// then signs in.
	/// </summary>
	private static PlayerAccount SignedInWithAchievements ()
	{
		// Reset comes before the build so that each test starts from an empty world.
		World.Reset ();
		EngineHost.Build (() =>
		{
			MenuScene.Account ();
			MenuScene.Catalog ();
			// Both achievement controllers are parented under this center's transform; Set is
			// given each field's name and value.
			var achievements = new GameObject (AchievementCenter.PrefabName).AddComponent<AchievementCenter> ().transform;
			new GameObject ("Quickmatch Wins").AddComponent<MatchesStatisticsAchievementController> ()
				.Set ("googlePlayIdentifier", WinsAchievement).Set ("category", MatchConfig.MatchCategory.Quickmatch)
				.Set ("wantedQuantity", 2).Set ("checkWon", true).transform.parent = achievements;
			new GameObject ("Inscribed Sigil").AddComponent<InscribedSigilsAchievementController> ()
				.Set ("googlePlayIdentifier", SigilsAchievement).Set ("wantedQuantity", 1).transform.parent = achievements;
			// The leaderboard controller gets its own LeaderboardCenter as parent, created inline.
			new GameObject ("Quickmatch Wins").AddComponent<WonMatchesLeaderboardController> ()
				.Set ("googlePlayIdentifier", WinsLeaderboard).Set ("category", MatchConfig.MatchCategory.Quickmatch)
				.transform.parent = new GameObject (LeaderboardCenter.PrefabName).AddComponent<LeaderboardCenter> ().transform;
			new GameObject (GameNetwork.PrefabName).AddComponent<PlayGamesNetwork> ();
		});
		// The player authenticates after the build, so the centers and the network already exist
		// at sign-in.
		GameNetwork.Instance.AuthenticateLocalPlayer ();
		return PlayerAccountController.SharedController.Account;
	}

	private static JObject PlayGamesStore ()
	{
		// If the variable is unset, Path.Combine receives null and throws before any store is
		// read.
		string folder = System.Environment.GetEnvironmentVariable ("PLAYGAMES_STORE_DIR");
		return JObject.Parse (File.ReadAllText (Path.Combine (folder, "playgames-store.json")));
	}
}
