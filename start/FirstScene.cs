using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first scene, built from the game's classes as the scene file would hold it: the app, network
/// and store controllers that AppController.Awake reaches. The other scenes are registered empty.
/// </summary>
public static class FirstScene
{
	public const string Name = "App";

	public static void Register ()
	{
		EngineHost.RegisterScene (Name, 0, Build);
		// MainMenu gets an empty builder so that a load of it finds a registered scene. For a name
		// that was never registered, the host logs an error and that load never completes.
		EngineHost.RegisterScene ("MainMenu", (int)SceneConfig.Scenes.MainMenu, () => { });
	}

	private static void Build ()
	{
		var sceneConfigs = new List<SceneConfig> ();
		// Each config's name is the name of its enum value.
		foreach (SceneConfig.Scenes scene in new[] { SceneConfig.Scenes.MainMenu, SceneConfig.Scenes.Play, SceneConfig.Scenes.BasicsTutorial, SceneConfig.Scenes.LevelUpTutorial, SceneConfig.Scenes.BlockSelectionTutorial })
		{
			sceneConfigs.Add (new SceneConfig ().Set ("scene", scene).Set ("name", scene.ToString ()));
		}

		new GameObject ("AchievementCenter").AddComponent<AchievementCenter> ();
		new GameObject ("LeaderboardCenter").AddComponent<LeaderboardCenter> ();
		new GameObject (GameNetwork.PrefabName).AddComponent<PlayGamesNetwork> ();

		var items = new GameObject ("Store Items");
		foreach (string identifier in new[] { "block_pack_1", "block_pack_2" })
		{
			var item = new GameObject (identifier).AddComponent<StoreItemConfig> ();
			item.Set ("identifier", identifier).Set ("title", identifier).Set ("unlockedCollectionItemIdentifiers", new List<string> ());
			item.transform.parent = items.transform;
		}
		var store = new GameObject ("Store Controller").AddComponent<StoreController> ();
		store.Set ("itemConfigsContainer", items).Set ("googleIABPublicKey", "stand-in-key");
		items.transform.parent = store.transform;

		// This is created last, but the host runs no Awake until the whole build returns. So
		// AppController.Awake finds the centers, the network and the store whatever their order
		// here.
		new GameObject ("App Controller").AddComponent<AppController> ()
			.Set ("nextScene", SceneConfig.Scenes.MainMenu)
			.Set ("sceneConfigs", sceneConfigs);
	}
}
