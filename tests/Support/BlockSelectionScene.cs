using System.Collections.Generic;
using UnityEngine;
using static Objects;

/// <summary>
/// The block selection before a match, as the Play scene and its prefabs hold it: MatchScene's
/// quick match with the player's turret built by an InteractiveTurretBuilder (three blocks, the Base
/// block automatic), the catalog's blocks given turret blocks ("block_a": Tower, 30 valor;
/// "block_b": Cannon, free; and a third, "block_c": Barracks, free) and mastery level 0, a "Store
/// Controller" without items, and the block-selection UI: BlockSelectionUIController on the
/// gameplay and the player's turret, its BlockSelectionUIRoot (block list, table, show-all toggle,
/// indicator of five dots) and the block detail and unlock confirmation popups. Call after
/// World.Reset.
/// </summary>
public sealed class BlockSelectionScene
{
	public const int TurretBlocks = 3;

	public MatchScene Match { get; private set; }
	public BlockSelectionUIController Controller { get; private set; }
	public BlockSelectionUIRoot Root { get; private set; }

	public static BlockSelectionScene Build ()
	{
		var scene = new BlockSelectionScene ();
		scene.Match = MatchScene.Build (go => go.AddComponent<InteractiveTurretBuilder> ().Set ("maxNumberOfBlocks", TurretBlocks),
			playerBlocks: new List<Block> { MatchScene.BaseBlock () }, extra: scene.BuildExtra);
		PlayerAccountController.SharedController.Level = PlayerAccount.AccountLevel.Unlocked;
		return scene;
	}

	/// <summary>The table's cell that shows the block with this identifier, or null.</summary>
	public BlockSelectionUICellController Cell (string identifier)
	{
		foreach (BlockSelectionUICellController cell in Root.ItemTable.Cells)
		{
			if (cell.Item.Identifier == identifier)
			{
				return cell;
			}
		}
		return null;
	}

	private void BuildExtra (MatchScene match)
	{
		var archive = GameObject.Find (ArchiveController.PrefabName).GetComponent<ArchiveController> ();
		GameObject blocks = archive.BlockArchiveItemsContainer;
		Child (blocks, "block_c").AddComponent<BlockArchiveItem> ().Set ("identifier", "block_c").Set ("title", "block_c");
		var prefabs = new Dictionary<string, Block> { { "block_a", MatchScene.Cannon ("Tower", 30f, 3f) },
			{ "block_b", MatchScene.Cannon ("Cannon", 30f, 6f) }, { "block_c", MatchScene.Barracks () } };
		foreach (BlockArchiveItem item in blocks.GetComponentsInChildren<BlockArchiveItem> ())
		{
			item.Set ("block", prefabs[item.Identifier]);
		}
		archive.Set ("masteryLevels", new List<MasteryLevelArchiveItem> { Child (archive.gameObject, "Level 0").AddComponent<MasteryLevelArchiveItem> () });
		var store = new GameObject (StoreController.PrefabName);
		store.AddComponent<StoreController> ().Set ("itemConfigsContainer", Child (store, "Store Items"));

		Root = UIRoot ();
		Controller = new GameObject ("Block Selection").AddComponent<BlockSelectionUIController> ().Set ("uiRoot", Root)
			.Set ("gameplay", match.Gameplay).Set ("identifiersOfBlocksToHide", new List<string> ())
			.Set ("blockDetailPrefab", DetailPrefab ())
			.Set ("confirmationDetailPrefab", Popup<BlockConfirmationDetailUIRoot, BlockConfirmationDetailUIController> ("confirmationDetailController"));
	}

	private static BlockSelectionUIRoot UIRoot ()
	{
		var root = new GameObject ("Block Selection Root");

		GameObject cell = EngineHost.Prefab (new GameObject ("Block Cell"));
		cell.AddComponent<UIWidget> ();
		var cellController = cell.AddComponent<BlockSelectionUICellController> ().Set ("toggle", Child (cell, "toggle").AddComponent<UIToggle> ()).Wired ();

		GameObject dot = EngineHost.Prefab (new GameObject ("Dot"));
		dot.AddComponent<UIWidget> ();

		return root.AddComponent<BlockSelectionUIRoot> ().Set ("blocksList", Child (root, "Blocks List").AddComponent<UIWidget> ())
			.Set ("itemTable", Child (root, "Table").AddComponent<BlockSelectionUITableController> ().Set ("cellPrefab", cellController))
			.Set ("presentationTweener", root.AddComponent<TweenAlpha> ())
			.Set ("showAllToggle", Child (root, "Show All").AddComponent<BlockSelectionShowAllUIController> ().Wired ())
			.Set ("indicatorContainer", Child (root, "Indicator").AddComponent<BlockSelectionIndicatorUIContainer> ()
				.Set ("indicatorPrefab", dot.AddComponent<BlockSelectionIndicatorUICellController> ().Wired ()));
	}

	/// <summary>The block detail popup: its root over a child holding the archive block detail.</summary>
	private static BlockDetailUIRoot DetailPrefab ()
	{
		GameObject root = EngineHost.Prefab (new GameObject ("Block Detail"));
		return root.AddComponent<BlockDetailUIRoot> ().Set ("detailController", Child (root, "Detail").AddComponent<ArchiveBlockDetailUIController> ().Wired ())
			.Set ("presentationTweeners", new List<UITweener> ());
	}

	/// <summary>A popup prefab: its root over a child holding its detail controller.</summary>
	private static TRoot Popup<TRoot, TController> (string controllerField) where TRoot : Component where TController : Component
	{
		GameObject root = EngineHost.Prefab (new GameObject (typeof (TRoot).Name));
		TController controller = Child (root, "Detail").AddComponent<TController> ().Wired ();
		return root.AddComponent<TRoot> ().Set (controllerField, controller).Set ("presentationTweeners", new List<UITweener> ());
	}
}
