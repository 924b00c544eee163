using System.Collections.Generic;
using UnityEngine;
using static Objects;

/// <summary>The B1 match with the battlefield HUD over it and the player's turret driven from the HUD.</summary>
public sealed class Hud
{
	public MatchScene Match;
	public BattlefieldUIController Controller;

	public BattlefieldUIRoot Root { get { return Controller.Root; } }
	/// <summary>The player's ability container and resources panel (unique index 0); the CPU's have no slot.</summary>
	public TurretAbilityUIContainer Abilities { get { return Root.TurretAbilityContainers[0]; } }
	public TurretResourcesUIController Resources { get { return Root.TurretResourcesControllers[0]; } }
	public Turret Player { get { return Match.PlayerTurret; } }
}

/// <summary>
/// The app run from its first scene to MainMenu, then the Play scene loaded and MatchScene built in
/// it: the player's blocks Base, Cannon and a slow Barracks, played through a
/// PlayerTurretInputCoordinator; a second neutral generator dropping "Boost" power-ups; and the HUD:
/// the "Battlefield UI Controller" on the scene's gameplay controller, its root hidden until the
/// battlefield is built (one ability container and one resources panel, for the player), the pause
/// menu, abandon alert and results prefabs, and the abilities' UI config, which gives the "Summon"
/// ability a button.
/// </summary>
public static class HudScene
{
	public const string DefeatSprite = "defeat";

	public static Hud Start ()
	{
		List<Block> playerBlocks = null;
		EngineHost.Build (() => playerBlocks = new List<Block> { MatchScene.BaseBlock (), MatchScene.Cannon ("Cannon", 30f, 6f), SlowBarracks () });
		FirstScene.Register ();
		EngineHost.RegisterScene ("Play", (int)SceneConfig.Scenes.Play, () => { });
		Application.LoadLevel (FirstScene.Name);
		EngineHost.RunUntil (() => Application.loadedLevelName == "MainMenu", 100);
		AppController.SharedController.LoadScene (SceneConfig.Scenes.Play);
		EngineHost.EndOfFrame ();
		var hud = new Hud ();
		hud.Match = MatchScene.Build (null, go => go.AddComponent<PlayerTurretInputCoordinator> (), playerBlocks, null,
			scene =>
			{
				hud.Controller = Controller (scene.Gameplay);
				scene.Config.GetComponentInChildren<NeutralZoneBuilder> ().ActorPrefabs.Add (BoostGenerator ());
			});
		return hud;
	}

	/// <summary>A Barracks whose Summon cooldown is scaled by the block's "Slowness" stat (1): 1 s plus 1.</summary>
	private static Block SlowBarracks ()
	{
		Block barracks = MatchScene.Barracks ();
		var slowness = Child (barracks.StatsContainer, "Slowness").AddComponent<CombatStat> ();
		slowness.Amount = new FloatLinearAttribute (1f);
		var scaling = barracks.Abilities[0].gameObject.AddComponent<PercentageCombatStat> ().Set ("statName", "Slowness");
		scaling.Amount = new FloatLinearAttribute (1f);
		barracks.Abilities[0].Set ("cooldownScalingStats", new List<CombatStat> { scaling });
		return barracks;
	}

	/// <summary>
	/// A neutral generator that drops a "Boost" power-up (toughness 3) every 2 s; its ability puts a
	/// modifier that does nothing on the user's blocks.
	/// </summary>
	private static CollectibleGenerator BoostGenerator ()
	{
		var boost = new GameObject ("Boost").AddComponent<ActivatedCollectible> ().Set ("toughness", 3f)
			.Set ("traits", new List<Actor.Trait> { Actor.Trait.Collectible }).Set ("abilities", new List<Ability> ());
		GameObject ability = Child (boost.gameObject, "Boost Ability");
		var effect = ability.AddComponent<ModifierEffect> ().Set ("modifier", ability.AddComponent<Modifier> ())
			.Set ("traits", new List<AbilityEffect.Trait> ()).Set ("targeting", ability.AddComponent<GlobalTargetingPolicy> ()
				.Set ("alliedTeam", true).Set ("requiredTraits", new List<Actor.Trait> { Actor.Trait.Block }));
		boost.CollectibleAbility = ability.AddComponent<Ability> ().Set ("effects", new List<AbilityEffect> { effect });
		CollectibleGenerator generator = MatchScene.GoldGenerator ().Set ("collectibleTable",
			new List<CollectibleTableEntry> { new CollectibleTableEntry ().Set ("collectiblePrefab", Prefab (boost)).Set ("weight", 1) });
		generator.name = "Boost Generator";
		return generator;
	}

	private static BattlefieldUIController Controller (GameplayController gameplay)
	{
		var config = new GameObject (BattlefieldAbilitiesUIConfig.SharedPrefabName).AddComponent<BattlefieldAbilitiesUIConfig> ();
		config.Set ("uiConfigContainer", Child (config.gameObject, "Configs").transform);
		GameObject summon = Child (config.UIConfigContainer.gameObject, "Summon");
		summon.AddComponent<AbilityUIConfig> ().Set ("element", Prefab (new GameObject ("Summon")).AddComponent<Ability> ())
			.Set ("elementComponent", summon.AddComponent<AbilityUIComponent> ().Set ("spriteName", "summon"));

		var root = new GameObject ("Battlefield UI Root");
		var abilities = Grid<TurretAbilityUIContainer> (root, "Abilities").Set ("abilityContainerPrefab", Prefab (AbilityContainer ()));
		var resources = Child (root, "Resources").AddComponent<TurretResourcesUIController> ();
		GameObject cell = Child (resources.gameObject, "Gold");
		GameObject powerUp = Child (resources.gameObject, "Power Up");
		resources.Set ("turretLevelUpContainer", Grid<TurretLevelUpUIContainer> (resources.gameObject, "Level Up").Set ("levelUpButtonPrefab", Prefab (LevelUpButton ())))
			.Set ("turretResourcesCell", cell.AddComponent<BattlefieldResourcesUICell> ().Set ("resourceLabel", cell.AddComponent<UILabel> ())
				.Set ("powerUpButtonSprite", Child (cell, "Sprite").AddComponent<UISprite> ()).Set ("powerUpButton", cell.AddComponent<UIButton> ()))
			.Set ("turretPowerUpCell", powerUp.AddComponent<BattlefieldPowerUpUICell> ().Set ("powerUpButtonSprite", powerUp.AddComponent<UISprite> ())
				.Set ("powerUpButtonLabel", Child (powerUp, "Label").AddComponent<UILabel> ()));
		var hudRoot = root.AddComponent<BattlefieldUIRoot> ().Set ("root", root.AddComponent<UIRoot> ())
			.Set ("pauseButton", Child (root, "Pause").AddComponent<UIButton> ())
			.Set ("turretAbilityContainers", new List<TurretAbilityUIContainer> { abilities })
			.Set ("turretResourcesControllers", new List<TurretResourcesUIController> { resources });
		root.SetActive (false);

		return new GameObject ("Battlefield UI Controller").AddComponent<BattlefieldUIController> ().Set ("root", hudRoot)
			.Set ("gameplayController", gameplay).Set ("teamColors", new List<Color> { Color.green, Color.red }).Set ("activateGoldUI", true)
			.Set ("pausePrefab", Prefab (PauseMenu ())).Set ("alertPrefab", Prefab (Alert ())).Set ("matchResultsPrefab", Prefab (Results ()));
	}

	private static AbilityUIContainer AbilityContainer ()
	{
		var button = new GameObject ("Ability Button").AddComponent<AbilityUIButton> ();
		button.gameObject.AddComponent<UIWidget> ();
		button.Set ("button", Child (button.gameObject, "Button").AddComponent<UIButton> ())
			.Set ("arrowSprite", Child (button.gameObject, "Arrow").AddComponent<UISprite> ())
			.Set ("fillableSprite", Child (button.gameObject, "Fill").AddComponent<UISprite> ())
			.Set ("backgroundSprite", Child (button.gameObject, "Background").AddComponent<UISprite> ());
		return Grid<AbilityUIContainer> (new GameObject ("Block Abilities"), null).Set ("abilityButtonPrefab", Prefab (button));
	}

	private static LevelUpUIButton LevelUpButton ()
	{
		var button = new GameObject ("Level Up Button").AddComponent<LevelUpUIButton> ();
		button.gameObject.AddComponent<UIWidget> ();
		return button.Set ("button", Child (button.gameObject, "Button").AddComponent<UIButton> ())
			.Set ("costLabel", Child (button.gameObject, "Cost").AddComponent<UILabel> ());
	}

	/// <summary>The pause menu: a UIRoot with the four volume sliders.</summary>
	private static PauseMenuUIRoot PauseMenu ()
	{
		var pause = new GameObject ("Pause Menu").AddComponent<PauseMenuUIRoot> ();
		pause.gameObject.AddComponent<UIRoot> ();
		var audio = Child (pause.gameObject, "Audio").AddComponent<AudioOptionsUIController> ();
		foreach (string slider in new[] { "masterSoundSlider", "soundEffectsSoundSlider", "musicSoundSlider", "uiSoundSlider" })
		{
			audio.Set (slider, Child (audio.gameObject, slider).AddComponent<UISlider> ());
		}
		return pause.Set ("presentationTweeners", new List<UITweener> ()).Set ("optionsController", audio);
	}

	private static MultiplayerAlertUIRoot Alert ()
	{
		var alert = new GameObject ("Alert").AddComponent<MultiplayerAlertUIRoot> ();
		return alert.Set ("presentationTweeners", new List<UITweener> ()).Set ("title", Child (alert.gameObject, "Title").AddComponent<UILabel> ())
			.Set ("message", Child (alert.gameObject, "Message").AddComponent<UILabel> ())
			.Set ("buttonLabel", Child (alert.gameObject, "Button").AddComponent<UILabel> ())
			.Set ("closeButton", Child (alert.gameObject, "Close").AddComponent<UIButton> ());
	}

	/// <summary>The results screen; its reward label is localized with the reward as parameter.</summary>
	private static MatchResultsUIRoot Results ()
	{
		var results = new GameObject ("Match Results").AddComponent<MatchResultsUIRoot> ();
		results.gameObject.AddComponent<UIRoot> ();
		GameObject view = Child (results.gameObject, "Results View");
		GameObject reward = Child (view, "Reward");
		reward.AddComponent<JFGUILocalize> ();
		return results.Set ("presentationTweeners", new List<UITweener> ()).Set ("resultsViewController", view.AddComponent<ResultsViewUIController> ()
			.Set ("matchResultLabel", view.AddComponent<UILabel> ()).Set ("matchRewardLabel", reward.AddComponent<UILabel> ())
			.Set ("multiplayerMatchEndDescription", Child (view, "Description").AddComponent<UILabel> ())
			.Set ("matchResultSprite", Child (view, "Result").AddComponent<UISprite> ()).Set ("valorIcon", Child (view, "Valor").AddComponent<UISprite> ())
			.Set ("defeatSpriteName", DefeatSprite).Set ("vitorySpriteName", "victory"));
	}

	/// <summary>A UIGrid container with its widget and the show tweens its OnEnable plays.</summary>
	private static T Grid<T> (GameObject parent, string name) where T : Component
	{
		GameObject go = name == null ? parent : Child (parent, name);
		go.AddComponent<UIWidget> ();
		go.AddComponent<UIGrid> ();
		go.AddComponent<TweenAlpha> ();
		go.AddComponent<TweenScale> ();
		return go.AddComponent<T> ();
	}

	private static T Prefab<T> (T component) where T : Component
	{
		EngineHost.Prefab (component.gameObject);
		return component;
	}

	private static GameObject Prefab (GameObject go)
	{
		return EngineHost.Prefab (go);
	}
}
