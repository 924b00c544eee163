using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using static Objects;

/// <summary>
/// One player's app in a head-to-head match, as HeadToHeadScene.Launch started it: the MainMenu's
/// Play News root and controller, the multiplayer view (match table, detail, starting labels and
/// the waiting, alert and results popups) and the head-to-head build and battle configs its
/// matches start. The presses are those NGUI's buttons would make.
/// </summary>
public sealed class HeadToHead
{
	public PlayNewsUIRoot PlayNews { get; private set; }
	public MultiplayerMatchUIController View { get; private set; }
	public HeadToHeadMatchConfig BuildConfig { get; private set; }
	public HeadToHeadMatchConfig BattleConfig { get; private set; }

	/// <summary>The player's matches as the network lists them.</summary>
	public List<GameNetworkMatch> Matches { get { return GameNetwork.Instance.AvailableMatches; } }

	/// <summary>Presses the table's row and gives the detail it opened.</summary>
	public MultiplayerMatchDetailUIController Select (int row)
	{
		View.ItemTable.Cells[row].ButtonWasPressed ();
		return View.DetailController;
	}

	/// <summary>Presses New Match, then Play in the match found alert: the match's turn loads.</summary>
	public void NewMatch ()
	{
		View.OnNewMatchPressed ();
		UnityEngine.Object.FindObjectOfType<MultiplayerAlertUIRoot> ().OnAlertButtonPressed ();
	}

	/// <summary>
	/// Runs the build turn that was loaded to its finished popup and presses Continue, which goes
	/// back to MainMenu.
	/// </summary>
	public void Build ()
	{
		EngineHost.RunUntil (() => UnityEngine.Object.FindObjectOfType<MultiplayerBuildFinishedUIRoot> () != null, 200);
		UnityEngine.Object.FindObjectOfType<MultiplayerBuildFinishedUIRoot> ().OnContinueButtonPressed ();
		EngineHost.RunFrames (2);
	}

	/// <summary>
	/// Presses Play on the row's battle turn and runs the battle to its end; gives the valor reward
	/// of the local turret and of the opponent's.
	/// </summary>
	public int[] Battle (int row)
	{
		GameNetworkMatch match = Matches[row];
		Select (row).OnPlayMatchPressed ();
		EngineHost.RunUntil (() => match.CurrentParticipant != match.LocalParticipant, 2000);
		MatchConfig instance = MatchController.SharedController.GetComponentInChildren<MatchConfig> ();
		return new[] { instance.GetLocalPlayerTurret ().Reward, instance.GetOpponentPlayerTurret ().Reward };
	}

	/// <summary>Presses Result on the row and gives the results popup.</summary>
	public MatchResultsUIRoot Result (int row)
	{
		Select (row).OnMatchResultPressed ();
		return UnityEngine.Object.FindObjectOfType<MatchResultsUIRoot> ();
	}

	#region Building

	/// <summary>
	/// The prefabs of one launch: blocks "Base", "Cannon" (toughness 30, damage 6) and "Sling" (10, 1);
	/// the singletons of MenuScene.Catalog, with an archive item for each block, and the "Multiplayer
	/// Matches Controller", as the Resources prefabs SingletonUtility instantiates on first use; the
	/// build config (gameplay off; the player's builder builds the blocks named, the finished
	/// popup) and the battle config (builders set from the match's turrets); both without the
	/// battle's own reward, with a valor generator for each team, in the Multiplayer category.
	/// </summary>
	internal void Prefabs (string[] blockNames)
	{
		var blocks = new Dictionary<string, Block> { { "Base", MatchScene.BaseBlock () }, { "Cannon", MatchScene.Cannon ("Cannon", 30f, 6f) }, { "Sling", MatchScene.Cannon ("Sling", 10f, 1f) } };
		ArchiveController archive = MenuScene.Catalog ();
		foreach (Block block in blocks.Values)
		{
			Child<BlockArchiveItem> (archive.BlockArchiveItemsContainer, block.name).Set ("identifier", block.name).Set ("title", block.name).Set ("block", block);
		}
		new GameObject (MultiplayerMatchesController.PrefabName).AddComponent<MultiplayerMatchesController> ();
		foreach (string name in new[] { ArchiveController.PrefabName, MatchController.PrefabName, StoryMissionsController.PrefabName, "Notification Center", MultiplayerMatchesController.PrefabName })
		{
			EngineHost.RegisterResource (SingletonUtility.PrefabFolder + name, EngineHost.Prefab (GameObject.Find (name)));
		}
		BuildConfig = Config<HeadToHeadBuildMatchConfig> (blockNames.Select (name => blocks[name]).ToList ())
			.Set ("gameplayDisabled", true).Set ("buildFinishedPrefab", Popup<MultiplayerBuildFinishedUIRoot> ("Build Finished"));
		BattleConfig = Config<HeadToHeadBattleMatchConfig> (null);

		waiting = Popup<MultiplayerWaitingUIRoot> ("Waiting");
		waiting.Set ("timePassedLabel", Child<UILabel> (waiting, "Time")).Set ("cancelButton", Child<UIButton> (waiting, "Cancel"));
		alert = Popup<MultiplayerAlertUIRoot> ("Alert");
		foreach (string field in new[] { "title", "message", "buttonLabel" })
		{
			alert.Set (field, Child<UILabel> (alert, field));
		}
		alert.Set ("closeButton", Child<UIButton> (alert, "Close"));

		results = Popup<MatchResultsUIRoot> ("Results");
		ResultsViewUIController view = Child<ResultsViewUIController> (results, "Results View");
		view.Set ("matchResultLabel", Child<UILabel> (view, "Result")).Set ("multiplayerMatches", Child<UIWidget> (view, "Battles"))
			.Set ("multiplayerMatchesResultLabels", new List<UILabel> { Localized (view, "Battle 1"), Localized (view, "Battle 2") })
			.Set ("matchRewardLabel", Localized (view, "Reward")).Set ("multiplayerMatchEndDescription", Child<UILabel> (view, "End"))
			.Set ("matchResultSprite", Child<UISprite> (view, "Result Sprite")).Set ("valorIcon", Child<UISprite> (view, "Valor"))
			.Set ("background", Child<UISprite> (view, "Background")).Set ("defeatSpriteName", "defeat").Set ("vitorySpriteName", "victory");
		results.Set ("resultsViewController", view);
	}

	/// <summary>
	/// The MainMenu: the Play News root, hidden as the tab bar leaves it, holding the hidden
	/// multiplayer view, and the Play News controller.
	/// </summary>
	internal void MainMenu ()
	{
		PlayNews = new GameObject ("Play News").AddComponent<PlayNewsUIRoot> ();
		PlayNews.gameObject.AddComponent<UIPanel> ();
		PlayNews.gameObject.AddComponent<TweenAlpha> ();
		PlayNews.gameObject.SetActive (false);

		View = Child<MultiplayerMatchUIController> (PlayNews, "Multiplayer");
		View.gameObject.SetActive (false);
		MultiplayerMatchItemUIController cell = new GameObject ("Match Cell").AddComponent<UISprite> ().gameObject.AddComponent<MultiplayerMatchItemUIController> ();
		cell.Set ("background", cell.GetComponent<UISprite> ()).Set ("titleLabel", Child<UILabel> (cell, "Title"))
			.Set ("opponentPicture", Child<UITexture> (cell, "Picture")).Set ("turnIcon", Child<UISprite> (cell, "Turn"))
			.Set ("playerPhaseConfigs", new List<MatchPhaseIconConfig> ()).Set ("opponentPhaseConfigs", new List<MatchPhaseIconConfig> ());
		EngineHost.Prefab (cell.gameObject);
		var table = Child<MultiplayerMatchTableUIController> (View, "Match Table").Set ("cellPrefab", cell);
		table.gameObject.AddComponent<UIPanel> ();
		var detail = Child<MultiplayerMatchDetailUIController> (View, "Match Detail");
		foreach (string label in new[] { "opponentName", "missingOpponentLabel", "itemDescription", "buildLabel", "playLabel" })
		{
			detail.Set (label, Child<UILabel> (detail, label));
		}
		detail.Set ("playButton", Child<UIButton> (detail, "Play")).Set ("resultButton", Child<UIButton> (detail, "Result"));
		detail.gameObject.SetActive (false);
		View.Set ("itemTable", table).Set ("detailController", detail).Set ("waitingPrefab", waiting).Set ("alertPrefab", alert)
			.Set ("matchResultsPrefab", results).Set ("startingLabel", Child<UILabel> (View, "Starting"))
			.Set ("startingLabel2", Child<UILabel> (View, "Starting 2"))
			.Set ("headToHeadBuildConfig", BuildConfig).Set ("headToHeadBattleConfig", BattleConfig);

		new GameObject ("Play News Controller").AddComponent<PlayNewsUIController> ().Set ("uiRoot", PlayNews).Set ("multiplayerMatchController", View);
	}

	private MultiplayerWaitingUIRoot waiting;
	private MultiplayerAlertUIRoot alert;
	private MatchResultsUIRoot results;

	/// <summary>
	/// MatchScene's quick match prefab made a head-to-head one: its MatchConfig's serialized fields
	/// moved onto a T, and a valor generator added for the opponent's team.
	/// </summary>
	private static T Config<T> (List<Block> playerBlocks) where T : HeadToHeadMatchConfig
	{
		MatchConfig quickmatch = MatchScene.Quickmatch (playerBlocks: playerBlocks);
		T config = quickmatch.gameObject.AddComponent<T> ();
		foreach (FieldInfo field in typeof (MatchConfig).GetFields (BindingFlags.Instance | BindingFlags.NonPublic).Where (f => f.IsDefined (typeof (SerializeField), false)))
		{
			field.SetValue (config, field.GetValue (quickmatch));
		}
		UnityEngine.Object.Destroy (quickmatch);
		ValorPointsConfig valor = config.GetComponentInChildren<ValorPointsGenerator> ().Config;
		Child<ValorPointsGenerator> (config, "Opponent Valor").Set ("team", config.Teams[1]).Set ("config", valor);
		return config.Set ("category", MatchConfig.MatchCategory.Multiplayer).Set ("rewardDisabled", true);
	}

	/// <summary>A popup prefab with no presentation tweeners.</summary>
	private static T Popup<T> (string name) where T : Component
	{
		var go = new GameObject (name);
		EngineHost.Prefab (go);
		return go.AddComponent<T> ().Set ("presentationTweeners", new List<UITweener> ());
	}

	/// <summary>A label that shows its text through a JFGUILocalize, whose parameters the results view sets.</summary>
	private static UILabel Localized (Component parent, string name)
	{
		UILabel label = Child<UILabel> (parent, name);
		label.gameObject.AddComponent<JFGUILocalize> ();
		return label;
	}

	#endregion
}

/// <summary>
/// Head-to-head matches between "player1" ("Player 1") and "player2" ("Player 2") over the Play
/// Games stand-in, as their two apps play them: Launch is a new launch of one player's app (World
/// .Restart with that player's own player prefs, the Play Games store shared); Waiting and Seed are
/// what the apps did on the service before, made straight on the stand-in.
/// </summary>
public static class HeadToHeadScene
{
	public const string Player1 = "player1";
	public const string Player2 = "player2";

	/// <summary>
	/// Starts the player's app at the first scene and runs it to MainMenu (the Play scene is
	/// MatchScene.Play), where Play News shows and its Multiplayer button opens the multiplayer
	/// view. A build turn builds the blocks named. The launch before must have thrown no exception.
	/// </summary>
	public static HeadToHead Launch (string player, params string[] blocks)
	{
		// A new launch forgets the exceptions, so the last one must have run clean.
		Xunit.Assert.Empty (EngineHost.Exceptions);
		World.Restart ();
		Environment.SetEnvironmentVariable ("UNITY_PLAYERPREFS_DIR", Path.Combine (World.PrefsFolder, player));
		PlayerPrefs.Reload ();
		PlayGameServices.TestSetLocalPlayer (player, Name (player));
		MenuScene.RegisterSingletons ();
		FirstScene.Register ();
		var app = new HeadToHead ();
		EngineHost.Build (() => app.Prefabs (blocks));
		EngineHost.RegisterScene ("MainMenu", (int)SceneConfig.Scenes.MainMenu, app.MainMenu);
		EngineHost.RegisterScene ("Play", (int)SceneConfig.Scenes.Play, () => MatchScene.Play ());

		Application.LoadLevel (FirstScene.Name);
		EngineHost.RunUntil (() => Application.loadedLevelName == "MainMenu", 100);
		app.PlayNews.gameObject.SetActive (true);
		app.PlayNews.OnMultiplayerPlayPressed ();
		EngineHost.RunFrames (2);
		return app;
	}

	/// <summary>A match that player1 created on the service, waiting for an opponent; gives its id.</summary>
	public static string Waiting ()
	{
		return AsPlayer (Player1, () => GPGTurnBasedMultiplayer.createMatchProgrammatically (1, 1, 0L, 1));
	}

	/// <summary>
	/// A match that player1 created and player2 joined on the service; finished, player1 has ended
	/// it with the data given, else it is player1's turn and it has no data yet.
	/// </summary>
	public static void Seed (byte[] data, bool finished)
	{
		string matchId = Waiting ();
		AsPlayer (Player2, () => GPGTurnBasedMultiplayer.createMatchProgrammatically (1, 1, 0L, 1));
		if (finished)
		{
			AsPlayer (Player1, () => GPGTurnBasedMultiplayer.finishMatch (matchId, data, null));
		}
	}

	/// <summary>Match data in the given phase, as the game writes it; forged, the phase was changed after the hash was taken.</summary>
	public static byte[] Data (GameNetworkMatch.MatchPhase phase, bool forged = false)
	{
		var model = new GameNetworkMatchData { CurrentPhase = forged ? GameNetworkMatch.MatchPhase.Build : phase };
		JSONObject representation = new MatchDataJSONAdapter ().GetRepresentation (model);
		representation.GetField (MatchDataJSONAdapter.CurrentPhaseKey).f = (int)phase;
		var serializer = new ByteArrayJSONSerializer ();
		serializer.Serialize (representation);
		return serializer.Data;
	}

	/// <summary>The Play Games stand-in's store file, as every app reads it.</summary>
	public static string StorePath
	{
		get { return Path.Combine (Environment.GetEnvironmentVariable ("PLAYGAMES_STORE_DIR"), "playgames-store.json"); }
	}

	/// <summary>Signs the player in on the stand-in and makes the call; gives the id of the match it changed.</summary>
	private static string AsPlayer (string player, Action call)
	{
		PlayGameServices.TestSetLocalPlayer (player, Name (player));
		PlayGameServices.authenticate ();
		string matchId = null;
		Action<GPGTurnBasedMatch> changed = match => matchId = match.matchId;
		GPGTurnBasedManager.matchChangedEvent += changed;
		call ();
		GPGTurnBasedManager.matchChangedEvent -= changed;
		return matchId;
	}

	private static string Name (string player)
	{
		return player == Player1 ? "Player 1" : "Player 2";
	}
}
