using System.Collections.Generic;
using UnityEngine;
using static Objects;

/// <summary>
/// The MainMenu's singletons and the Options view, built as the scene or their prefabs would hold
/// them; call the builders inside EngineHost.Build. Shared by the tests and tests/AccountReader (a
/// second launch that reads the saved account back), so it uses nothing but the game and Serialized.
/// </summary>
public static class MenuScene
{
	public const string SelectClip = "Menu Select";
	public const string CancelClip = "Menu Cancel";

	/// <summary>
	/// The account, options, music, audio clip wrapper (menu select and cancel clips) and
	/// notification center as the Resources prefabs SingletonUtility instantiates on first use, so
	/// they live on in any scene.
	/// </summary>
	public static void RegisterSingletons ()
	{
		EngineHost.Build (() =>
		{
			Account ();
			Options ();
			Music ();
			Clips (SelectClip, CancelClip);
			new GameObject ("Notification Center").AddComponent<NotificationCenter> ();
			foreach (string name in new[] { PlayerAccountController.PrefabName, OptionsController.PrefabName, MusicController.SharedControllerPrefabName, "Audio Clip Wrapper", "Notification Center" })
			{
				EngineHost.RegisterResource (SingletonUtility.PrefabFolder + name, EngineHost.Prefab (GameObject.Find (name)));
			}
		});
	}

	/// <summary>A launch of the game on the saved files: the account, the catalog and the options.</summary>
	public static void Launch ()
	{
		EngineHost.Build (() =>
		{
			Account ();
			Catalog ();
			Options ();
		});
	}

	public static PlayerAccountController Account ()
	{
		return new GameObject (PlayerAccountController.PrefabName).AddComponent<PlayerAccountController> ();
	}

	/// <summary>
	/// What a saved account names by identifier: blocks "block_a" (30 valor) and "block_b" (free), one
	/// mastery tree with tiers holding "mastery_1" and "mastery_2", sigils "sigil_1" and "sigil_2",
	/// story missions "mission_1" (unlocked from the start) and "mission_2"; with the match controller
	/// the missions controller listens to.
	/// </summary>
	public static ArchiveController Catalog ()
	{
		var archive = new GameObject (ArchiveController.PrefabName).AddComponent<ArchiveController> ();
		var blocks = Child (archive.gameObject, "Blocks");
		Item<BlockArchiveItem> (blocks, "block_a").Set ("valorCost", 30);
		Item<BlockArchiveItem> (blocks, "block_b");
		var sigils = Child (archive.gameObject, "Sigils");
		foreach (string identifier in new[] { "sigil_1", "sigil_2" })
		{
			SigilArchiveItem sigil = Item<SigilArchiveItem> (sigils, identifier);
			sigil.Set ("sigil", sigil.gameObject.AddComponent<Sigil> ());
		}
		var tree = Child (archive.gameObject, "Mastery Tree").AddComponent<MasteryTree> ();
		var tiers = new List<MasteryTier> ();
		foreach (string identifier in new[] { "mastery_1", "mastery_2" })
		{
			var tier = Child (tree.gameObject, "Tier " + tiers.Count).AddComponent<MasteryTier> ();
			tier.Set ("masteryItems", new List<MasteryArchiveItem> { Item<MasteryArchiveItem> (tier.gameObject, identifier) });
			tiers.Add (tier);
		}
		tree.Set ("tiers", tiers);
		archive.Set ("blockArchiveItemsContainer", blocks).Set ("sigilArchiveItemsContainer", sigils)
			.Set ("masteryTrees", new List<MasteryTree> { tree }).Set ("masteryLevels", new List<MasteryLevelArchiveItem> ());

		new GameObject ("Notification Center").AddComponent<NotificationCenter> ();
		new GameObject (MatchController.PrefabName).AddComponent<MatchController> ();
		var missions = new GameObject (StoryMissionsController.PrefabName).AddComponent<StoryMissionsController> ();
		missions.Set ("storyMissionItems", new List<StoryMissionItem> {
			Item<StoryMissionItem> (missions.gameObject, "mission_1").Set ("shouldStartUnlocked", true),
			Item<StoryMissionItem> (missions.gameObject, "mission_2")
		});
		return archive;
	}

	public static OptionsController Options ()
	{
		return new GameObject (OptionsController.PrefabName).AddComponent<OptionsController> ();
	}

	/// <summary>The music controller with its music and UI sources; needs the options controller.</summary>
	public static MusicController Music ()
	{
		var music = new GameObject (MusicController.SharedControllerPrefabName).AddComponent<MusicController> ();
		return music.Set ("musicSource", Child (music.gameObject, "Music Source").AddComponent<AudioSource> ())
			.Set ("uiSource", Child (music.gameObject, "UI Source").AddComponent<AudioSource> ())
			.Set ("menuSelectClipName", SelectClip).Set ("menuCancelClipName", CancelClip);
	}

	/// <summary>The audio clip wrapper with one container of one clip for each name.</summary>
	public static Dictionary<string, AudioClip> Clips (params string[] names)
	{
		var wrapper = new GameObject ("Audio Clip Wrapper").AddComponent<AudioClipWrapper> ();
		var clips = new Dictionary<string, AudioClip> ();
		foreach (string name in names)
		{
			clips[name] = new AudioClip { name = name };
			Child (wrapper.gameObject, name).AddComponent<AudioClipContainer> ().Set ("audioClips", new List<AudioClip> { clips[name] });
		}
		return clips;
	}

	/// <summary>
	/// The Options view: its controller, and its root (built hidden, as the tab bar leaves it) with
	/// the drop-down "Audio" / "Credits" over an AudioOptionsUIController with four sliders and a
	/// CreditsOptionsUIController.
	/// </summary>
	public static OptionsUIRoot OptionsView ()
	{
		var controller = new GameObject ("Options View").AddComponent<OptionsUIController> ();
		var root = Child (controller.gameObject, "Options Root").AddComponent<OptionsUIRoot> ();
		root.gameObject.AddComponent<UIPanel> ();
		root.gameObject.AddComponent<TweenAlpha> ();

		var audio = Child (root.gameObject, "Audio").AddComponent<AudioOptionsUIController> ();
		foreach (string slider in new[] { "masterSoundSlider", "soundEffectsSoundSlider", "musicSoundSlider", "uiSoundSlider" })
		{
			audio.Set (slider, Child (audio.gameObject, slider).AddComponent<UISlider> ());
		}
		var credits = Child (root.gameObject, "Credits").AddComponent<CreditsOptionsUIController> ();
		credits.gameObject.SetActive (false);
		audio.gameObject.AddComponent<TweenAlpha> ();
		credits.gameObject.AddComponent<TweenAlpha> ();

		var cell = new GameObject ("Drop Down Cell");
		cell.AddComponent<IconLabelDropDownCellUIController> ().Set ("imageSprite", cell.AddComponent<UISprite> ())
			.Set ("titleLabel", cell.AddComponent<UILabel> ()).Set ("background", cell.GetComponent<UISprite> ())
			.Set ("button", cell.AddComponent<UIButton> ());
		EngineHost.Prefab (cell);
		var dropDown = Child (root.gameObject, "Drop Down").AddComponent<IconLabelDropDownUIController> ();
		var grid = Child (dropDown.gameObject, "Grid").AddComponent<UIJFGGrid> ();
		grid.gameObject.AddComponent<TweenAlpha> ();
		var items = new List<DropDownItem> ();
		foreach (string title in new[] { "Audio", "Credits" })
		{
			items.Add (new DropDownItem ().Set ("title", title).Set ("index", items.Count));
		}
		dropDown.Set ("cellPrefab", cell.GetComponent<IconLabelDropDownCellUIController> ()).Set ("grid", grid)
			.Set ("dropDownLabel", dropDown.gameObject.AddComponent<UILabel> ()).Set ("dropDownItems", items);

		root.Set ("optionsMenuControllers", new List<UIOptionsController> { audio, credits }).Set ("dropDownOptions", dropDown);
		controller.Set ("uiRoot", root);
		root.gameObject.SetActive (false);
		return root;
	}

	/// <summary>An item config on its own child, named and titled by its identifier.</summary>
	public static T Item<T> (GameObject parent, string identifier) where T : ItemConfig
	{
		return Child (parent, identifier).AddComponent<T> ().Set ("identifier", identifier).Set ("title", identifier);
	}

	/// <summary>The account as a new launch reads it back from PlayerPrefs "PlayerAccount".</summary>
	public static PlayerAccount SavedAccount ()
	{
		PlayerPrefs.Reload ();
		return new PlayerAccountJSONAdapter ().GetModel (new PlayerPrefsJSONSerializer (PlayerAccountController.AccountPlayerPrefsKey).Deserialize ());
	}
}
