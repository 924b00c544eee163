using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Objects;

/// <summary>A built tutorial: its controller, its UI and the match or menu it runs in.</summary>
public sealed class Tutorial
{
	public TutorialController Controller;
	public MatchScene Match;
	public MainMenu Menu;
	public ArchiveBlocksUIPageController Blocks;

	public TutorialUIRoot UIRoot { get { return Controller.TutorialUIController.UIRoot; } }

	/// <summary>The UI of the step with this name.</summary>
	public TutorialStepUIController StepUI (string step)
	{
		return UIRoot.StepsConfigs.First (config => config.TutorialStepControllerName == step).TutorialStepUIController;
	}
}

/// <summary>
/// Tutorials as their scenes and prefabs hold them: steps, the tutorial UI (a TutorialUIController
/// over a TutorialUIRoot with a hidden background and a hidden, fading TutorialStepUIController for
/// each step, named after the step), the battlefield tutorial in MatchScene's Play scene and the
/// first blocks tutorial in MainMenuScene's MainMenu.
/// </summary>
public static class TutorialScene
{
	/// <summary>A step under the tutorial; begin and completion add its handlers to children of its own.</summary>
	public static TutorialStepController Step (GameObject tutorial, string name, Func<GameObject, StepHandler> begin, Func<GameObject, StepHandler> completion)
	{
		GameObject step = Child (tutorial, name);
		return step.AddComponent<TutorialStepController> ()
			.Set ("beginHandler", begin (Child (step, "Begin"))).Set ("completionHandler", completion (Child (step, "Completion")))
			.Set ("tempModifiers", new List<Modifier> ()).Set ("turretBaseModifiers", new List<TurretBaseModifier> ());
	}

	/// <summary>
	/// MatchScene's match (the CPU's blocks cpuBlocks, else MatchScene's) with a battlefield tutorial
	/// in its Play scene, as BasicsTutorial has it: the steps made under the tutorial by steps, a match
	/// reward of 50 valor and UnlockFirstBlocks as the next account level. config changes the match prefab.
	/// </summary>
	public static Tutorial Battle (Func<GameObject, List<TutorialStepController>> steps, List<Block> cpuBlocks = null, Action<MatchConfig> config = null)
	{
		var tutorial = new Tutorial ();
		tutorial.Match = MatchScene.Build (cpuBlocks: cpuBlocks, extra: scene =>
		{
			if (config != null)
			{
				config (scene.Config);
			}
			var go = new GameObject ("Battlefield Tutorial Controller");
			List<TutorialStepController> list = steps (go);
			tutorial.Controller = go.AddComponent<BattlefieldTutorialController> ().Set ("gameplayController", scene.Gameplay)
				.Set ("matchReward", 50).Set ("nextAccountLevel", PlayerAccount.AccountLevel.UnlockFirstBlocks)
				.Set ("steps", list).Set ("tutorialUIController", UI (list));
		});
		return tutorial;
	}

	/// <summary>
	/// Starts the app (MainMenuScene) with the account at UnlockFirstBlocks and the first blocks
	/// tutorial in the MainMenu scene, which the tab bar starts: 50 valor (the basics tutorial's
	/// reward), the blocks page (CollectionScene), each block item with a block prefab of its own,
	/// and a MenuTutorialController whose one step "Unlock" begins with a check of "block_a"
	/// (skipping past the last step when it is unlocked) and completes on a block unlocked; block_a
	/// is selectable, and its unlock moves the account to LevelUpTutorial. With blockUnlocked the
	/// archive has block_a unlocked before the tutorial.
	/// </summary>
	public static Tutorial FirstBlocks (bool blockUnlocked = false)
	{
		var tutorial = new Tutorial ();
		EngineHost.Build (() =>
		{
			var hook = new GameObject ("Menu Tutorial Hook").AddComponent<SceneLoadHook> ();
			UnityEngine.Object.DontDestroyOnLoad (hook);
			hook.Loaded = level =>
			{
				if (level == (int)SceneConfig.Scenes.MainMenu)
				{
					EngineHost.Build (() => BuildFirstBlocks (tutorial, blockUnlocked));
				}
			};
		});
		tutorial.Menu = MainMenuScene.Start (PlayerAccount.AccountLevel.UnlockFirstBlocks);
		return tutorial;
	}

	private static void BuildFirstBlocks (Tutorial tutorial, bool blockUnlocked)
	{
		ArchiveController archive = ArchiveController.SharedController;
		foreach (BlockArchiveItem item in archive.BlockArchiveItems)
		{
			item.Set ("block", EngineHost.Prefab (new GameObject (item.Identifier + " Block")).AddComponent<Block> ());
		}
		archive.ValorPoints = 50;
		if (blockUnlocked)
		{
			archive.UnlockItem (archive.GetBlockItem ("block_a"), true);
		}
		var tabBar = UnityEngine.Object.FindObjectOfType<TabBarUIController> ();
		tutorial.Blocks = CollectionScene.BlocksPage (null, tabBar);

		var go = new GameObject ("Menu Tutorial Controller");
		var steps = new List<TutorialStepController> { Step (go, "Unlock",
			begin => begin.AddComponent<CheckUnlockedBlocksStepHandler> ().Set ("blocksToCheckIdentifiers", new List<string> { "block_a" }).Set ("stepToSkipTo", 2),
			completion => completion.AddComponent<UIBlockUnlockedStepHandler> ()) };
		tutorial.Controller = go.AddComponent<MenuTutorialController> ().Set ("archiveBlockController", tutorial.Blocks)
			.Set ("selectableBlocks", new List<Block> { archive.GetBlockItem ("block_a").Block }).Set ("itemsToUnlock", 1)
			.Set ("actualAccountLevel", PlayerAccount.AccountLevel.UnlockFirstBlocks).Set ("nextAccountLevel", PlayerAccount.AccountLevel.LevelUpTutorial)
			.Set ("steps", steps);

		TutorialUIController ui = UI (steps);
		EngineHost.Prefab (ui.gameObject);
		EngineHost.Prefab (ui.UIRoot.gameObject);
		tabBar.Set ("unlockFirstBlocksTutorialPrefab", new TutorialUIConfig ().Set ("tutorialUIController", ui)
			.Set ("tutorialUIRoot", ui.UIRoot).Set ("tutorialController", tutorial.Controller));
	}

	private static TutorialUIController UI (List<TutorialStepController> steps)
	{
		var root = new GameObject ("Tutorial UI Root").AddComponent<TutorialUIRoot> ();
		var configs = new List<TutorialStepUIConfig> ();
		foreach (TutorialStepController step in steps)
		{
			GameObject view = Child (root.gameObject, step.name + " UI");
			view.AddComponent<TweenAlpha> ();
			view.SetActive (false);
			configs.Add (new TutorialStepUIConfig ().Set ("tutorialStepControllerName", step.name)
				.Set ("tutorialStepUIController", view.AddComponent<TutorialStepUIController> ()));
		}
		var background = Child (root.gameObject, "Background").AddComponent<UIWidget> ();
		background.gameObject.SetActive (false);
		root.Set ("presentationTweeners", new List<UITweener> ()).Set ("background", background).Set ("stepsConfigs", configs);
		return new GameObject ("Tutorial UI Controller").AddComponent<TutorialUIController> ().Set ("uiRoot", root);
	}
}

/// <summary>Kept across scene loads, it hands Loaded the index of each scene loaded, after the scene's Awake and OnEnable.</summary>
public class SceneLoadHook : MonoBehaviour
{
	public Action<int> Loaded;

	public void OnLevelWasLoaded (int level)
	{
		Loaded (level);
	}
}
