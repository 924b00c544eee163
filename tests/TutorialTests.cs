/*
 * Tests tutorials built by TutorialScene. Battle tutorials run inside the MatchScene match, and
 * their steps are driven by handler components. The first blocks tutorial runs in the main menu.
 * Each test calls World.Reset, builds a tutorial, runs engine frames and then checks step UI
 * activity, time scale, tab colliders and the saved account. It also checks that EngineHost
 * recorded no exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void ABattleTutorialRunsItsTwoStepsToTheEndAndTheMatchEndSetsItsRewardAndTheNextLevel ()
	{
		World.Reset ();
		// "Welcome" pauses the game and shows the background collider until a click. "Fight"
		// starts on its own and completes on GameplayEnded. The CPU gets only a base and a Tower,
		// with no barracks.
		Tutorial tutorial = TutorialScene.Battle (go => new List<TutorialStepController> {
			TutorialScene.Step (go, "Welcome", begin => begin.AddComponent<GameplayEventsStepHandler> (), completion => completion.AddComponent<ClickStepHandler> ())
				.Set ("pauseGameWhileStepIsActive", true).Set ("activateBackgroundColliderWhileStepIsActive", true),
			TutorialScene.Step (go, "Fight", begin => begin.AddComponent<AutoActivateStepHandler> (), completion => completion.AddComponent<GameplayEventsStepHandler> ()
				.Set ("gameplayEventToListen", GameplayEventsStepHandler.GameplayEvent.GameplayEnded)) },
			new List<Block> { MatchScene.BaseBlock (), MatchScene.Cannon ("Tower", 30f, 3f) });

		Assert.True (EngineHost.RunUntil (() => tutorial.StepUI ("Welcome").IsActive, 200));
		// The test expects the pause to set time scale to 1.0e-4, not to 0.
		Assert.Equal (1.0e-4f, Time.timeScale);
		Assert.True (tutorial.UIRoot.Background.gameObject.activeSelf);
		EngineHost.RunFrames (1);
		// Pressing the UI root completes the click step, which restores time scale 1 and hides the
		// background.
		tutorial.UIRoot.OnItemPressed ();
		Assert.Equal (1f, Time.timeScale);
		Assert.False (tutorial.UIRoot.Background.gameObject.activeSelf);
		EngineHost.RunFrames (1);
		Assert.True (tutorial.StepUI ("Fight").IsActive);

		// The match gets up to 1000 frames to end. The two frames after that let the tutorial
		// react to the end.
		Assert.True (EngineHost.RunUntil (() => tutorial.Match.PlayerWon.HasValue, 1000));
		EngineHost.RunFrames (2);
		Assert.True (tutorial.Match.PlayerWon.Value);
		Assert.False (tutorial.StepUI ("Fight").IsActive);
		Assert.False (tutorial.UIRoot.gameObject.activeSelf);
		PlayerAccount saved = MenuScene.SavedAccount ();
		// Battle sets nextAccountLevel to UnlockFirstBlocks and matchReward to 50, and both should
		// be saved.
		Assert.Equal (PlayerAccount.AccountLevel.UnlockFirstBlocks, saved.Level);
		Assert.Equal (50, saved.Archive.ValorPoints);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AStepWhoseHandlersCompleteAtOnceIsStillStartedAndCompleted ()
	{
		World.Reset ();
		// Both handlers activate at once. The test checks that started, completed and ended still
		// arrive in that order.
		Tutorial tutorial = TutorialScene.Battle (go => new List<TutorialStepController> {
			TutorialScene.Step (go, "Hint", begin => begin.AddComponent<AutoActivateStepHandler> (), completion => completion.AddComponent<AutoActivateStepHandler> ()) });
		var seen = new List<string> ();
		tutorial.Controller.StepStarted += (controller, step) => seen.Add ("started " + step.name);
		tutorial.Controller.StepCompleted += (controller, step) => seen.Add ("completed " + step.name);
		tutorial.Controller.SequenceEnded += controller => seen.Add ("ended");

		EngineHost.RunFrames (10);

		Assert.Equal (new[] { "started Hint", "completed Hint", "ended" }, seen);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AStepsTurretBaseModifiersReachTheTurretsBlocks ()
	{
		World.Reset ();
		Tutorial tutorial = TutorialScene.Battle (go =>
		{
			TutorialStepController step = TutorialScene.Step (go, "Armour", begin => begin.AddComponent<GameplayEventsStepHandler> (), completion => completion.AddComponent<AutoActivateStepHandler> ());
			// The bonus of 100 toughness reaches the match only through the step's
			// TurretBaseModifiers list.
			var bonus = step.gameObject.AddComponent<ToughnessBonusModifier> ().Set ("bonus", 100f);
			step.TurretBaseModifiers.Add (step.gameObject.AddComponent<TurretBaseModifier> ().Set ("matchModifiers", new List<Modifier> { bonus }));
			return new List<TutorialStepController> { step };
		});

		Assert.True (EngineHost.RunUntil (() => !tutorial.UIRoot.gameObject.activeSelf, 200));

		// The bonus of 100 is included in both expected toughness values.
		Assert.Equal (new[] { 150f, 130f }, tutorial.Match.PlayerTurret.SortedBlocks.Select (block => block.Toughness));
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void StepsWatchTheLocalPlayersTurretWhenItIsOnTheSecondTeam ()
	{
		World.Reset ();
		// Swapping the team indices puts the local player on team 1.
		Tutorial tutorial = TutorialScene.Battle (go => new List<TutorialStepController> {
			TutorialScene.Step (go, "Level Up", begin => begin.AddComponent<AutoActivateStepHandler> (), completion => completion.AddComponent<BlockLevelUpStepHandler> ()) },
			config: match => match.Set ("localPlayerTeamIndex", 1).Set ("opponentPlayerTeamIndex", 0));

		// The player on the second team is the one the CPU plays, and the only one to level a block up.
		Assert.True (EngineHost.RunUntil (() => !tutorial.UIRoot.gameObject.activeSelf, 1000));

		// A block at level 1 on the player's turret shows that the step watched the team-1 turret.
		Assert.Contains (tutorial.Match.PlayerTurret.SortedBlocks, block => block.Level == 1);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void TheFirstBlocksTutorialLocksTheTabsAndAdvancesTheLevelOnceItsBlockIsUnlocked ()
	{
		World.Reset ();
		Tutorial tutorial = TutorialScene.FirstBlocks ();
		TabBarUIController tabBar = tutorial.Menu.TabBar;
		// The tutorial opens on Collection with the Unlock step shown and every tab toggle's
		// collider disabled.
		Assert.Equal (MenuViewSet.Collection, tabBar.CurrentView);
		Assert.True (tutorial.StepUI ("Unlock").IsActive);
		Assert.All (tabBar.TabBarRoot.Toggles, toggle => Assert.False (toggle.GetComponent<BoxCollider> ().enabled));

		ArchiveBlocksUIPageController page = tutorial.Blocks;
		// Selecting the first cell, pressing unlock and confirming follows the same path a player
		// would take to unlock block_a.
		page.ItemTable.Cells[0].ButtonWasPressed ();
		page.DetailController.OnUnlockItemPressed ();
		Object.FindObjectOfType<BlockConfirmationDetailUIRoot> ().ConfirmationDetailController.OnConfirmButtonPressed ();
		EngineHost.RunFrames (2);

		Assert.False (tutorial.UIRoot.gameObject.activeSelf);
		Assert.Equal (MenuViewSet.PlayNews, tabBar.CurrentView);
		Assert.All (tabBar.TabBarRoot.Toggles, toggle => Assert.True (toggle.GetComponent<BoxCollider> ().enabled));
		PlayerAccount saved = MenuScene.SavedAccount ();
		Assert.Equal (PlayerAccount.AccountLevel.LevelUpTutorial, saved.Level);
		Assert.True (saved.Archive.GetBlockEntry (ArchiveController.SharedController.GetBlockItem ("block_a")).Unlocked);
		// 20 of the 50 valor set by BuildFirstBlocks remain after the unlock.
		Assert.Equal (20, saved.Archive.ValorPoints);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void TheFirstBlocksTutorialSkipsToItsEndWhenTheArchiveHasItsBlock ()
	{
		World.Reset ();
		// With block_a already unlocked, the begin check skips to step 2, past the only step, so
		// the tutorial ends without showing its UI.
		Tutorial tutorial = TutorialScene.FirstBlocks (blockUnlocked: true);

		Assert.False (tutorial.StepUI ("Unlock").IsActive);
		Assert.False (tutorial.UIRoot.gameObject.activeSelf);
		Assert.Equal (MenuViewSet.PlayNews, tutorial.Menu.TabBar.CurrentView);
		Assert.Equal (PlayerAccount.AccountLevel.LevelUpTutorial, MenuScene.SavedAccount ().Level);
		Assert.Empty (EngineHost.Exceptions);
	}
}
