/*
 * Tests the turn-based head-to-head mode over the Play Games store, using HeadToHeadScene's static
 * helpers. Seed and Waiting put matches or a waiting opponent into the store, and Launch starts
 * the app as a given player. Select, Result, NewMatch, Build and Battle then drive the menu and
 * scenes. The long test alternates launches of the two players in the order the phases need: each
 * builds, then each battles. Its reward checks add the values each battle returns. Collect
 * finishes on a later launch by checking that the reward is added, the match is counted and the
 * match is removed.
 */
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;
using static HeadToHeadScene;

public class HeadToHeadTests
{
	[Fact]
	public void ASignedInPlayerListsMatchesWithTheOpponentPlayOnTheirTurnAndResultWhenFinished ()
	{
		World.Reset ();
		// Two matches are seeded: one without data and one whose data is in the Result phase.
		Seed (null, false);
		Seed (Data (GameNetworkMatch.MatchPhase.Result), true);
		HeadToHead app = Launch (Player1);

		// Both matches show the opponent's name as their title.
		Assert.Equal (new[] { "Player 2", "Player 2" }, app.View.ItemTable.Cells.Components.Select (cell => cell.TitleLabel.text));
		MultiplayerMatchDetailUIController detail = app.Select (0);
		Assert.Equal ("Player 2", detail.OpponentName.text);
		// The data-less match offers Play, and the finished one below offers Result.
		Assert.True (detail.PlayButton.gameObject.activeSelf);
		Assert.False (detail.ResultButton.gameObject.activeSelf);
		detail = app.Select (1);
		Assert.False (detail.PlayButton.gameObject.activeSelf);
		Assert.True (detail.ResultButton.gameObject.activeSelf);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ANewMatchJoinsTheWaitingOpponentAndPlayInTheAlertStartsTheBuildTurn ()
	{
		World.Reset ();
		Waiting ();
		HeadToHead app = Launch (Player2);

		// With an opponent already waiting, the search finds a match at once, so no waiting popup
		// remains after the frame.
		app.View.OnNewMatchPressed ();
		EngineHost.RunFrames (1);
		Assert.Null (Object.FindObjectOfType<MultiplayerWaitingUIRoot> ());
		MultiplayerAlertUIRoot alert = Object.FindObjectOfType<MultiplayerAlertUIRoot> ();
		Assert.Equal ("PlayNews_MultiplayerMatchFoundTitle", alert.Title.text);
		Assert.Equal ("Player 1", app.View.ItemTable.Cells[0].TitleLabel.text);

		alert.OnAlertButtonPressed ();
		// The alert's button hands the build config, bound to the new match, to the match
		// controller; the Play scene loads on the next frame.
		Assert.Same (app.BuildConfig, MatchController.SharedController.MatchConfig);
		Assert.Same (GameNetwork.Instance.NewMatch, app.BuildConfig.GameNetworkMatch);
		EngineHost.RunFrames (1);
		Assert.Equal ("Play", Application.loadedLevelName);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ACancelledSearchIsDroppedSoTheNextSearchOpensOneAlert ()
	{
		World.Reset ();
		Waiting ();
		HeadToHead app = Launch (Player2);
		// The local player is set again and authentication is rerun after the cancel, before the
		// second search.
		PlayGameServices.TestSetLocalPlayer (Player2, "Player 2");

		app.View.OnNewMatchPressed ();
		Object.FindObjectOfType<MultiplayerWaitingUIRoot> ().OnCancelButtonPressed ();
		PlayGameServices.authenticate ();
		app.View.OnNewMatchPressed ();
		EngineHost.RunFrames (1);
		// Only one alert appears, so the cancelled search did not answer as well.
		Assert.Single (Object.FindObjectsOfType (typeof (MultiplayerAlertUIRoot)));
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AFailedSearchShowsAnErrorAlertThatItsButtonDismisses ()
	{
		World.Reset ();
		HeadToHead app = Launch (Player1);
		// The store file is overwritten with text that is not JSON, so the search fails.
		File.WriteAllText (StorePath, "unreadable");

		app.View.OnNewMatchPressed ();
		EngineHost.RunFrames (1);
		MultiplayerAlertUIRoot alert = Object.FindObjectOfType<MultiplayerAlertUIRoot> ();
		Assert.Equal ("HeadToHead_ErrorTitle", alert.Title.text);
		alert.OnAlertButtonPressed ();
		EngineHost.RunFrames (1);
		Assert.Null (Object.FindObjectOfType<MultiplayerAlertUIRoot> ());
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void BothPlayersBuildThenFightEachOthersTurretThenCollectTheirRewards ()
	{
		World.Reset ();
		// Player 1 builds with a base and four cannons; player 2 below builds with a base and four
		// slings.
		HeadToHead app = Launch (Player1, "Base", "Cannon", "Cannon", "Cannon", "Cannon");
		app.NewMatch ();
		app.Build ();
		// After building, player 1 is back in the main menu, and the match waits in Build for the
		// other player.
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.Equal (GameNetworkMatch.MatchPhase.Build, app.Matches[0].CurrentPhase);

		app = Launch (Player2, "Base", "Sling", "Sling", "Sling", "Sling");
		app.NewMatch ();
		app.Build ();
		// Player 2's build moves the match to Battle.
		Assert.Equal (GameNetworkMatch.MatchPhase.Battle, app.Matches[0].CurrentPhase);

		// Each player fights the other's turret once, and the returned pairs feed the expected
		// rewards.
		int[] firstBattle = Launch (Player1).Battle (0);
		app = Launch (Player2);
		int[] secondBattle = app.Battle (0);
		GameNetworkMatch match = app.Matches[0];
		Assert.Equal (GameNetworkMatch.MatchPhase.Result, match.CurrentPhase);
		Assert.Equal (GameNetworkParticipant.MatchOutcome.Lost, match.LocalParticipant.Outcome);
		Assert.Equal (GameNetworkParticipant.MatchOutcome.Won, match.RemoteParticipant.Outcome);

		// Player 2 lost. Player 2's reward adds index 1 of the first battle and index 0 of the
		// second; player 1's adds the other two.
		Collect (Player2, true, firstBattle[1] + secondBattle[0]);
		Collect (Player1, false, firstBattle[0] + secondBattle[1]);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AMatchWhoseDataFailsItsHashCheckIsNotTaken ()
	{
		World.Reset ();
		// The forged data fails its hash, so the match is kept without data and offers neither
		// play nor result.
		Seed (Data (GameNetworkMatch.MatchPhase.Result, forged: true), true);
		HeadToHead app = Launch (Player1);

		MultiplayerMatchDetailUIController detail = app.Select (0);
		Assert.Null (app.Matches[0].MatchData);
		Assert.False (detail.ResultButton.gameObject.activeSelf);
		Assert.False (detail.PlayButton.gameObject.activeSelf);
		Assert.Empty (EngineHost.Exceptions);
	}

	/// <summary>
	/// The player's next launch: Result on the finished match shows the outcome and the reward;
	/// closing it adds the reward, counts the match and removes it.
	/// </summary>
	private static void Collect (string player, bool lost, int reward)
	{
		HeadToHead app = Launch (player);
		// The valor is read before collecting, to check that the reward is added exactly once.
		int valor = ArchiveController.SharedController.ValorPoints;
		MatchResultsUIRoot results = app.Result (0);
		Assert.Equal (lost, results.ResultsViewController.LocalPlayerLost);
		Assert.Equal (reward, results.ResultsViewController.TotalReward);
		// The reward label's only localize parameter is the reward as text.
		Assert.Equal (reward.ToString (), results.ResultsViewController.MatchRewardLabel.GetComponent<JFGUILocalize> ().Parameters.Single ());

		results.OnCloseButtonPressed ();
		Assert.Equal (valor + reward, ArchiveController.SharedController.ValorPoints);
		PlayerAccount account = PlayerAccountController.SharedController.Account;
		// One multiplayer match is completed, and it counts as won only for the player who did not
		// lose.
		Assert.Equal (1, account.CompletedMatches[MatchConfig.MatchCategory.Multiplayer]);
		Assert.Equal (lost ? 0 : 1, account.WonMatches[MatchConfig.MatchCategory.Multiplayer]);
		Assert.Empty (app.Matches);
		Assert.Empty (app.View.ItemTable.Cells.Components);
	}
}
