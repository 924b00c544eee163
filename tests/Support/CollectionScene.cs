using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static Objects;

/// <summary>
/// The Collection view's pages (blocks, masteries, sigils) and their popups as their prefabs hold
/// them, over an "Archive Controller" with a collection to spend valor on. Call Archive inside
/// EngineHost.Build with the MenuScene singletons; build a page once the archive is loaded.
/// </summary>
public static class CollectionScene
{
	/// <summary>
	/// The "Archive Controller": blocks "block_1" (100 valor) and "block_2" (300), mastery levels
	/// 0 to 3 costing 100 valor a level (sprites "mastery_level_N"), mastery trees "a" and "b" of
	/// two tiers with two masteries each ("a0x", "a0y" in tier 0, "a1x", "a1y" in tier 1, and so
	/// on), and sigils "sigil_1" (60 valor) and "sigil_2" (200).
	/// </summary>
	public static ArchiveController Archive ()
	{
		var archive = new GameObject (ArchiveController.PrefabName).AddComponent<ArchiveController> ();
		GameObject blocks = Child (archive.gameObject, "Blocks");
		MenuScene.Item<BlockArchiveItem> (blocks, "block_1").Set ("valorCost", 100);
		MenuScene.Item<BlockArchiveItem> (blocks, "block_2").Set ("valorCost", 300);

		var levels = new List<MasteryLevelArchiveItem> ();
		for (int level = 0; level < 4; level++)
		{
			levels.Add (Child (archive.gameObject, "Level " + level).AddComponent<MasteryLevelArchiveItem> ()
				.Set ("valorCost", level * 100).Set ("spriteName", "mastery_level_" + level));
		}
		var trees = new List<MasteryTree> ();
		foreach (string tree in new[] { "a", "b" })
		{
			var tiers = new List<MasteryTier> ();
			GameObject treeObject = Child (archive.gameObject, "Tree " + tree);
			for (int tier = 0; tier < 2; tier++)
			{
				GameObject tierObject = Child (treeObject, "Tier " + tree + tier);
				tiers.Add (tierObject.AddComponent<MasteryTier> ().Set ("masteryItems", new List<MasteryArchiveItem> {
					MenuScene.Item<MasteryArchiveItem> (tierObject, tree + tier + "x"), MenuScene.Item<MasteryArchiveItem> (tierObject, tree + tier + "y") }));
			}
			trees.Add (treeObject.AddComponent<MasteryTree> ().Set ("tiers", tiers));
		}

		GameObject sigils = Child (archive.gameObject, "Sigils");
		var collection = new List<Sigil> ();
		foreach (string identifier in new[] { "sigil_1", "sigil_2" })
		{
			SigilArchiveItem item = MenuScene.Item<SigilArchiveItem> (sigils, identifier).Set ("valorCost", collection.Count == 0 ? 60 : 200);
			collection.Add (item.gameObject.AddComponent<Sigil> ().Set ("level", collection.Count));
			item.Set ("sigil", collection[collection.Count - 1]);
		}
		return archive.Set ("blockArchiveItemsContainer", blocks).Set ("masteryLevels", levels).Set ("masteryTrees", trees)
			.Set ("sigilCollection", sigils.AddComponent<SigilsCollection> ().Set ("sigilsCollectionList", collection))
			.Set ("sigilArchiveItemsContainer", sigils);
	}

	/// <summary>
	/// The blocks page (its table, the block detail, the unlock confirmation and refusal popups),
	/// under the parent if one is given.
	/// </summary>
	public static ArchiveBlocksUIPageController BlocksPage (Transform parent = null, TabBarUIController tabBar = null)
	{
		ArchiveBlocksUIPageController page = null;
		EngineHost.Build (() =>
		{
			page = ListPage<ArchiveBlocksUIPageController> ("Blocks Page", parent);
			page.Set ("tabBarController", tabBar)
				.Set ("detailController", Child (page, "Detail").AddComponent<ArchiveBlockDetailUIController> ().Wired ())
				.Set ("confirmationDetailPrefab", Popup<BlockConfirmationDetailUIRoot, BlockConfirmationDetailUIController> ("confirmationDetailController"))
				.Set ("negationDetailPrefab", Popup<BlockNegationDetailUIRoot, BlockNegationDetailUIController> ("negationDetailController"));
		});
		return page;
	}

	/// <summary>
	/// The masteries page with its detail: for each tree a child with a grid (none for the first
	/// when firstTreeHasGrid is false) holding a child for each tier, which holds a button named
	/// after each mastery; the mastery popup, the level confirmation and refusal popups.
	/// </summary>
	public static ArchiveMasteriesUIPageController MasteriesPage (bool firstTreeHasGrid = true)
	{
		ArchiveMasteriesUIPageController page = null;
		EngineHost.Build (() =>
		{
			page = ListPage<ArchiveMasteriesUIPageController> ("Masteries Page", null).Set ("identifiersOfBlocksToHide", new List<string> ());
			GameObject trees = Child (page, "Trees");
			foreach (MasteryTree tree in ArchiveController.SharedController.MasteryTrees)
			{
				GameObject treeObject = Child (trees, tree.name);
				if (firstTreeHasGrid || trees.transform.childCount > 1)
				{
					treeObject.AddComponent<UIJFGGrid> ();
				}
				foreach (MasteryTier tier in tree.Tiers)
				{
					GameObject tierObject = Child (treeObject, tier.name);
					foreach (MasteryArchiveItem mastery in tier.MasteryItems)
					{
						Child (tierObject, mastery.Identifier).AddComponent<UIButton> ();
					}
				}
			}
			GameObject masteryIcon = EngineHost.Prefab (new GameObject ("Mastery Icon"));
			GameObject masteryDetail = EngineHost.Prefab (new GameObject ("Mastery Detail"));
			page.Set ("detailController", Child (page, "Detail").AddComponent<ArchiveMasteriesDetailUIController> ()
				.Set ("masteriesTreesContainer", trees)
				.Set ("masteryComponentPrefab", masteryIcon.AddComponent<MasteryUIComponent> ().Wired ())
				.Set ("masteryDetailPrefab", masteryDetail.AddComponent<ArchiveMasteryDetailUIController> ().Set ("presentationTweeners", new List<UITweener> ()).Wired ())
				.Set ("confirmationDetailPrefab", Popup<MasteryLevelConfirmationDetailUIRoot, MasteryLevelConfirmationDetailUIController> ("confirmationDetailController"))
				.Set ("negationDetailPrefab", Popup<MasteryLevelNegationDetailUIRoot, MasteryLevelNegationDetailUIController> ("negationDetailController"))
				.Wired ());
		});
		return page;
	}

	/// <summary>
	/// The sigils page: three inscribed slots 100 apart on a table at the origin and a slot for
	/// each collection sigil on a table at y -300, inside the collection area; each table carries
	/// the drag and drop controller of its slots, with its own clone; and the "Collection Sigils
	/// Configs" and "Inscribed Sigils Configs" with a view for each sigil.
	/// </summary>
	public static ArchiveSigilsUIPageController SigilsPage ()
	{
		ArchiveSigilsUIPageController page = null;
		EngineHost.Build (() =>
		{
			List<Sigil> sigils = ArchiveController.SharedController.SigilCollection.SigilsCollectionList;
			SigilConfigs<CollectionSigilsConfigs, CollectionSigilUIComponent> (CollectionSigilsConfigs.SharedPrefabName, sigils);
			SigilConfigs<InscribedSigilsConfigs, InscribedSigilUIComponent> (InscribedSigilsConfigs.SharedPrefabName, sigils);
			CloneDragAndDropController inscribed = Slots ("Inscribed Sigils", new Vector3 (0f, 0f, 0f), 3);
			CloneDragAndDropController collection = Slots ("Collection Sigils", new Vector3 (0f, -300f, 0f), sigils.Count);
			var area = collection.gameObject.AddComponent<BoxCollider> ();
			area.center = new Vector3 (50f, 0f, 0f);
			area.size = new Vector3 (300f, 100f, 1f);

			page = new GameObject ("Sigils Page").AddComponent<ArchiveSigilsUIPageController> ()
				.Set ("inscribedSigilsTable", inscribed.GetComponent<UITable> ()).Set ("inscribedSigilController", inscribed)
				.Set ("collectionSigilsTable", collection.GetComponent<UITable> ()).Set ("collectionSigilController", collection)
				.Set ("collectionAreaCollider", area)
				.Set ("confirmationDetailPrefab", Popup<SigilConfirmationDetailUIRoot, SigilConfirmationDetailUIController> ("confirmationDetailController"))
				.Set ("negationDetailPrefab", Popup<SigilNegationDetailUIRoot, SigilNegationDetailUIController> ("negationDetailController"))
				.Wired ();
			page.Set ("detailArea", Child (page, "Detail Area"));
			page.StartingLabel.gameObject.AddComponent<TweenAlpha> ();
		});
		return page;
	}

	/// <summary>
	/// Sets the component's unset serialized NGUI widget and button fields to new children named
	/// after the fields, as its prefab wires them.
	/// </summary>
	public static T Wired<T> (this T component) where T : Component
	{
		for (Type type = component.GetType (); type != typeof (MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				bool widget = typeof (UIWidget).IsAssignableFrom (field.FieldType) || typeof (UIButtonColor).IsAssignableFrom (field.FieldType);
				if (widget && field.IsDefined (typeof (SerializeField), false) && field.GetValue (component) == null)
				{
					field.SetValue (component, Child (component, field.Name).AddComponent (field.FieldType));
				}
			}
		}
		return component;
	}

	/// <summary>A list page with its table of cells and its valor and starting labels.</summary>
	private static T ListPage<T> (string name, Transform parent) where T : ArchiveBlocksListUIPageController
	{
		var page = new GameObject (name);
		page.transform.parent = parent;
		GameObject cell = EngineHost.Prefab (new GameObject ("Cell"));
		cell.AddComponent<UISprite> ();
		var table = Child (page, "Table").AddComponent<ArchiveTableUIController> ().Set ("cellPrefab", cell.AddComponent<ArchiveItemUIController> ().Wired ());
		T controller = page.AddComponent<T> ().Set ("itemTable", table).Wired ();
		controller.StartingLabel.gameObject.AddComponent<TweenAlpha> ();
		return controller;
	}

	/// <summary>A popup prefab: its root over a child holding its detail controller.</summary>
	private static TRoot Popup<TRoot, TController> (string controllerField) where TRoot : Component where TController : Component
	{
		GameObject root = EngineHost.Prefab (new GameObject (typeof (TRoot).Name));
		TController controller = Child (root, "Detail").AddComponent<TController> ().Wired ();
		return root.AddComponent<TRoot> ().Set (controllerField, controller).Set ("presentationTweeners", new List<UITweener> ());
	}

	private static CloneDragAndDropController Slots (string name, Vector3 position, int count)
	{
		var slots = new GameObject (name);
		slots.transform.position = position;
		slots.AddComponent<UITable> ();
		for (int index = 0; index < count; index++)
		{
			GameObject slot = Child (slots, "Slot " + index);
			slot.transform.localPosition = new Vector3 (100f * index, 0f, 0f);
			slot.AddComponent<UISprite> ();
			slot.AddComponent<UIButton> ();
			slot.AddComponent<BoxCollider> ().size = new Vector3 (50f, 50f, 1f);
			slot.AddComponent<ClonableDragAndDropItem> ();
		}
		var clone = new GameObject (name + " Clone").AddComponent<CloneDragAndDropItem> ();
		clone.gameObject.AddComponent<UISprite> ();
		clone.gameObject.AddComponent<BoxCollider> ().size = new Vector3 (50f, 50f, 1f);
		clone.Set ("root", clone.gameObject.AddComponent<UIRoot> ());
		clone.gameObject.SetActive (false);
		return slots.AddComponent<CloneDragAndDropController> ().Set ("clone", clone);
	}

	private static void SigilConfigs<TConfigs, TView> (string name, List<Sigil> sigils) where TConfigs : Component where TView : SigilUIComponent
	{
		var configs = new GameObject (name).AddComponent<TConfigs> ();
		GameObject container = Child (configs, "Configs");
		foreach (Sigil sigil in sigils)
		{
			GameObject view = EngineHost.Prefab (new GameObject (sigil.name + " View"));
			view.AddComponent<UISprite> ().spriteName = sigil.name;
			Child (container, sigil.name).AddComponent<SigilConfig> ().Set ("element", sigil).Set ("elementComponent", view.AddComponent<TView> ().Wired ());
		}
		configs.Set ("uiConfigContainer", container.transform);
	}
}
