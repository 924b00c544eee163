/*
 * Runs a battle scene through HudScene and checks the in-match HUD. It covers ability buttons and
 * their cooldown fill, block level-ups paid in gold, power-ups, the resources panel toggle,
 * pausing and the match results. Each test resets the world, starts the scene and uses RunUntil
 * with a frame limit to wait for conditions such as a button appearing, enough gold or the match
 * ending. It asserts that each condition is reached. Handlers subscribed to actor and controller
 * events count activations or capture the results root.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
	[Fact]
	public void TheHudUsesAnAbilityLevelsUpWithGoldUsesAPowerUpAndSwitchesThePanel ()
	{
		World.Reset ();
		Hud hud = HudScene.Start ();
		AbilityUIButton summon = null;
		// The test waits up to 100 frames for the first ability button to appear.
		Assert.True (EngineHost.RunUntil (() => (summon = hud.Abilities.GetComponentInChildren<AbilityUIButton> ()) != null, 100));
		// Buttons take 90% of the cell laid out for the 1280x720 screen (126) before the turret was set.
		Assert.Equal (113, summon.Widget.width);
		Assert.All (hud.Resources.TurretLevelUpContainer.LevelUpButtons.Values, button => Assert.Equal (113, button.Widget.width));

		// The fill follows the scaled cooldown (2 s) that decides when the button can be pressed.
		AbilityCooldownContext cooldown = null;
		summon.Actor.AbilityCooldownUpdated += (actor, context) => cooldown = context;
		// Waiting past 1.5 of the 2 s keeps the button disabled with a low fill; for example, 1.6
		// s elapsed gives 1 - 1.6 / 2 = 0.2.
		Assert.True (EngineHost.RunUntil (() => cooldown != null && cooldown.CooldownElapsed > 1.5f, 100));
		Assert.False (summon.InteractionEnabled);
		Assert.Equal (1f - cooldown.CooldownElapsed / 2f, summon.FillAmount, 3);
		Assert.True (EngineHost.RunUntil (() => summon.InteractionEnabled, 100));
		int summons = 0;
		summon.Actor.AbilityActivated += (actor, context) => summons++;
		summon.ButtonWasPressed ();
		// One press gives exactly one activation.
		Assert.Equal (1, summons);

		Turret player = hud.Player;
		KeyValuePair<Block, LevelUpUIButton> cannon = hud.Resources.TurretLevelUpContainer.LevelUpButtons.First (pair => pair.Key.name.StartsWith ("Cannon"));
		// The cost is read first, then the test waits up to 300 frames for the gold to reach it.
		int cost = player.BlockLevelUpCost.GetCost (cannon.Key);
		Assert.True (EngineHost.RunUntil (() => player.Gold >= cost, 300));
		int gold = player.Gold;
		float toughness = cannon.Key.Toughness;
		cannon.Value.ButtonWasPressed ();
		Assert.Equal (gold - cost, player.Gold);
		Assert.Equal ((gold - cost).ToString (), hud.Resources.TurretResourcesCell.ResourceLabel.text);
		Assert.Equal (1, cannon.Key.Level);
		// Going from level 0 to level 1 adds 10 to the cannon's toughness.
		Assert.Equal (toughness + 10f, cannon.Key.Toughness);

		Assert.True (EngineHost.RunUntil (() => player.PowerUpContext != null, 300));
		BattlefieldPowerUpUICell powerUp = hud.Resources.TurretPowerUpCell;
		Ability boost = player.PowerUpContext.Collectible.GetPowerUpAbility ();
		float amount = player.PowerUpContext.TotalAmount;
		// The label shows the amount floored, so an amount of 2.7 shows 2.
		Assert.Equal (Mathf.FloorToInt (amount).ToString (), powerUp.PowerUpButtonLabel.text);
		int boosts = 0;
		// Only activations of the power-up's own ability are counted.
		player.AbilityActivated += (actor, context) => boosts += context.Ability == boost ? 1 : 0;
		powerUp.ButtonWasPressed ();
		Assert.Equal (1, boosts);
		// Using the power-up hides its cell.
		Assert.False (powerUp.gameObject.activeSelf);

		GameObject levelUp = hud.Resources.TurretLevelUpContainer.gameObject;
		bool shown = levelUp.activeSelf;
		// Pressing the resources cell flips the level-up panel's visibility, whichever way it
		// started.
		hud.Resources.TurretResourcesCell.ButtonWasPressed ();
		Assert.NotEqual (shown, levelUp.activeSelf);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ALevelUpPressedWithoutEnoughGoldChangesNothing ()
	{
		World.Reset ();
		Hud hud = HudScene.Start ();
		Assert.True (EngineHost.RunUntil (() => hud.Root.gameObject.activeSelf, 100));
		Turret player = hud.Player;
		KeyValuePair<Block, LevelUpUIButton> cannon = hud.Resources.TurretLevelUpContainer.LevelUpButtons.First (pair => pair.Key.name.StartsWith ("Cannon"));
		// The test relies on the player starting with less gold than the cannon's cost.
		Assert.True (player.Gold < player.BlockLevelUpCost.GetCost (cannon.Key));
		int gold = player.Gold;
		float toughness = cannon.Key.Toughness;

		cannon.Value.ButtonWasPressed ();

		Assert.Equal (gold, player.Gold);
		Assert.Equal (0, cannon.Key.Level);
		Assert.Equal (toughness, cannon.Key.Toughness);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void PauseSetsAVolumeAndResumesThenTheAbandonAlertQuitsToTheMainMenu ()
	{
		World.Reset ();
		Hud hud = HudScene.Start ();
		Assert.True (EngineHost.RunUntil (() => hud.Root.gameObject.activeSelf, 100));

		hud.Root.OnPauseButtonPressed ();
		var pause = Object.FindObjectOfType<PauseMenuUIRoot> ();
		// Pausing sets the time scale to 0.001, and closing the menu below restores it to 1.
		Assert.Equal (0.001f, Time.timeScale);
		var audio = (AudioOptionsUIController)pause.OptionsController;
		audio.MusicSoundSlider.value = 0.3f;
		audio.MusicVolumeSliderChanged ();
		// The pause menu's slider writes to the same shared options and music source as the menu.
		Assert.Equal (0.3f, OptionsController.SharedController.Options.MusicVolume);
		Assert.Equal (0.3f, MusicController.SharedController.MusicSource.volume, 3);
		pause.OnCloseButtonPressed ();
		Assert.Equal (1f, Time.timeScale);
		EngineHost.RunFrames (1);
		Assert.Null (Object.FindObjectOfType<PauseMenuUIRoot> ());

		// Escape opens the pause menu again after one frame.
		EngineHost.PressKey (KeyCode.Escape);
		EngineHost.RunFrames (1);
		Object.FindObjectOfType<PauseMenuUIRoot> ().OnMainMenuButtonPressed ();
		// The abandon alert's button restores time and takes every block out of combat; the main
		// menu loads on the next frame.
		Object.FindObjectOfType<MultiplayerAlertUIRoot> ().OnAlertButtonPressed ();
		Assert.Equal (1f, Time.timeScale);
		Assert.All (hud.Player.Blocks.Values, block => Assert.False (block.IsInCombat));
		EngineHost.RunFrames (1);
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AtTheEndTheResultsShowTheDefeatAndRewardAndCloseToTheMainMenu ()
	{
		World.Reset ();
		Hud hud = HudScene.Start ();
		MatchResultsUIRoot results = null;
		// This handler captures the results root when the controller instantiates it.
		hud.Controller.MatchResultInstatiated += (controller, root, turret) => results = root;

		// The test allows up to 2000 frames for the match to end, and the player is expected to
		// lose.
		Assert.True (EngineHost.RunUntil (() => results != null, 2000));
		Assert.False (hud.Match.PlayerWon.Value);
		// The pause button is hidden once the results show.
		Assert.False (hud.Root.PauseButton.gameObject.activeSelf);
		ResultsViewUIController view = results.ResultsViewController;
		Assert.Equal ("MatchResults_Defeat", view.MatchResultLabel.text);
		Assert.Equal (HudScene.DefeatSprite, view.MatchResultSprite.spriteName);
		// The reward parameter is the player's reward as text.
		Assert.Equal (new[] { hud.Player.Reward.ToString () }, view.MatchRewardLabel.GetComponent<JFGUILocalize> ().Parameters);

		results.OnCloseButtonPressed ();
		EngineHost.RunFrames (1);
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.Empty (EngineHost.Exceptions);
	}
}
