using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using static Objects;

/// <summary>
/// The store as the scenes and prefabs hold it: the "Store Controller" (one consumable item that
/// unlocks the catalog's block "block_a", a receipt helper, and a receipt validator when a server
/// URL is given), the menu singletons of MenuScene, and the Store view
/// (StoreUIRoot with its drop-down and items page, StoreUIController with the detail, wait,
/// completed and error popups), closed until OpenItem. The player has finished the tutorials and
/// the store is initialised. Call after World.Reset (or World.Restart).
/// </summary>
public class StoreScene
{
	public const string ItemId = "block_pack_1";
	public const string BlockId = "block_a";
	public const string Secret = "receipt-secret";

	public StoreController Store { get; private set; }
	public StoreItemConfig Item { get; private set; }
	public StoreUIRoot View { get; private set; }

	public static StoreScene Build (string receiptServerUrl = null)
	{
		var scene = new StoreScene ();
		EngineHost.Build (() =>
		{
			MenuScene.Account ();
			MenuScene.Catalog ();
			MenuScene.Options ();
			MenuScene.Music ();
			MenuScene.Clips (MenuScene.SelectClip, MenuScene.CancelClip);
			scene.BuildStore (receiptServerUrl);
			scene.BuildView ();
		});
		PlayerAccountController.SharedController.Level = PlayerAccount.AccountLevel.Unlocked;
		scene.Store.Initialize ();
		return scene;
	}

	private void BuildStore (string receiptServerUrl)
	{
		var store = new GameObject (StoreController.PrefabName);
		GameObject items = Child (store, "Store Items");
		Item = Child<StoreItemConfig> (items, "Block Pack One").Set ("identifier", ItemId).Set ("title", "STORE_BLOCK_PACK")
			.Set ("consumable", true).Set ("unlockedCollectionItemIdentifiers", new List<string> { BlockId });
		Store = store.AddComponent<StoreController> ().Set ("itemConfigsContainer", items).Set ("googleIABPublicKey", "stand-in-key")
			.Set ("receiptHelper", store.AddComponent<StoreReceiptHelper> ());
		if (receiptServerUrl != null)
		{
			Store.Set ("validator", store.AddComponent<StoreReceiptValidator> ().Set ("packageName", "standin.googleiab")
				.Set ("secret", Secret).Set ("saltLength", 16).Set ("productionServerBaseUrl", receiptServerUrl).Set ("googleCompanyId", "google")
				.Set ("purchaseValidationUrlFormat", "{0}/purchases/{1}").Set ("restoreValidationUrlFormat", "{0}/restores/{1}"));
		}
	}

	private void BuildView ()
	{
		var store = new GameObject ("Store");
		GameObject view = Child (store, "Store View");
		view.SetActive (false);

		var dropDown = Child<IconLabelDropDownUIController> (view, "Drop Down");
		var dropDownGrid = Child<UIJFGGrid> (dropDown.gameObject, "Grid");
		dropDownGrid.gameObject.AddComponent<TweenAlpha> ();
		dropDown.Set ("cellPrefab", DropDownCellPrefab ()).Set ("dropDownLabel", Child<UILabel> (dropDown.gameObject, "Label"))
			.Set ("grid", dropDownGrid).Set ("dropDownItems", new List<DropDownItem> { new DropDownItem ().Set ("title", "STORE_ITEMS") });

		var page = Child<StoreItemsUIPageController> (view, "Items Page");
		page.gameObject.AddComponent<TweenAlpha> ();
		var table = Child<StoreItemsUITableController> (page.gameObject, "Table");
		page.Set ("table", table.Set ("rowItemsNumber", 1).Set ("panel", table.gameObject.AddComponent<UIPanel> ()).Set ("cellPrefab", ItemsCellPrefab ()));

		View = view.AddComponent<StoreUIRoot> ().Set ("pages", new List<UIPageController> { page }).Set ("dropDownOptions", dropDown);
		store.AddComponent<StoreUIController> ().Set ("uiRoot", View).Set ("detailUIPrefab", DetailPrefab ())
			.Set ("purchasewaitUIPrefab", EngineHost.Prefab (new GameObject ("Purchase Wait")))
			.Set ("purchaseCompletedUIPrefab", CompletedPrefab ()).Set ("purchaseErrorUIPrefab", ErrorPrefab ());
	}

	private static IconLabelDropDownCellUIController DropDownCellPrefab ()
	{
		var cell = new GameObject ("Drop Down Cell");
		cell.AddComponent<UIWidget> ();
		var controller = cell.AddComponent<IconLabelDropDownCellUIController> ().Set ("imageSprite", Child<UISprite> (cell, "Icon"))
			.Set ("titleLabel", Child<UILabel> (cell, "Label")).Set ("background", Child<UISprite> (cell, "Background"))
			.Set ("button", Child<UIButton> (cell, "Button"));
		EngineHost.Prefab (cell);
		return controller;
	}

	private static StoreItemsUICellController ItemsCellPrefab ()
	{
		var element = new GameObject ("Element");
		element.AddComponent<BoxCollider> ();
		var elementController = element.AddComponent<StoreItemsUIElementController> ().Set ("widget", element.AddComponent<UIWidget> ())
			.Set ("imageSprite", Child<UISprite> (element, "Image")).Set ("backgroundSprite", Child<UISprite> (element, "Background"))
			.Set ("titleLabel", Child<UILabel> (element, "Title")).Set ("descriptionLabel", Child<UILabel> (element, "Description"))
			.Set ("priceLabel", Child<UILabel> (element, "Price"));
		EngineHost.Prefab (element);

		var cell = new GameObject ("Cell");
		cell.AddComponent<BoxCollider> ();
		var controller = cell.AddComponent<StoreItemsUICellController> ().Set ("elementPrefab", elementController)
			.Set ("widget", cell.AddComponent<UIWidget> ());
		EngineHost.Prefab (cell);
		return controller;
	}

	private static StoreDetailUIRoot DetailPrefab ()
	{
		var detail = new GameObject ("Store Detail");
		var root = detail.AddComponent<StoreDetailUIRoot> ().Set ("imageSprite", Child<UISprite> (detail, "Image"))
			.Set ("backgroundSprite", Child<UISprite> (detail, "Background")).Set ("titleLabel", Child<UILabel> (detail, "Title"))
			.Set ("descriptionLabel", Child<UILabel> (detail, "Description")).Set ("priceButton", Child<UIButton> (detail, "Price Button"))
			.Set ("priceLabel", Child<UILabel> (detail, "Price")).Set ("alreadyUnlocked", Child<UIWidget> (detail, "Already Unlocked"))
			.Set ("unavailable", Child<UIWidget> (detail, "Unavailable")).Set ("tutorialLock", Child<UIWidget> (detail, "Tutorial Lock"));
		EngineHost.Prefab (detail);
		return root;
	}

	private static PurchaseCompletedUIRoot CompletedPrefab ()
	{
		var completed = new GameObject ("Purchase Completed");
		var root = completed.AddComponent<PurchaseCompletedUIRoot> ()
			.Set ("purchaseCompletedController", Child<PurchaseCompletedUIController> (completed, "Panel"));
		EngineHost.Prefab (completed);
		return root;
	}

	private static PurchaseErrorUIRoot ErrorPrefab ()
	{
		var error = new GameObject ("Purchase Error");
		var root = error.AddComponent<PurchaseErrorUIRoot> ().Set ("purchaseErrorController",
			Child<PurchaseErrorUIController> (error, "Panel").Set ("errorLabel", Child<UILabel> (error, "Error")));
		EngineHost.Prefab (error);
		return root;
	}

	/// <summary>Opens the Store view as its tab does; its items page loads 0.1 s later.</summary>
	public void Open ()
	{
		View.gameObject.SetActive (true);
		EngineHost.RunFrames (2);
	}

	/// <summary>Opens the Store view and presses the item on the items page; gives the detail popup that opens.</summary>
	public StoreDetailUIRoot OpenItem ()
	{
		Open ();
		Object.FindObjectsOfType (typeof (StoreItemsUIElementController)).Cast<StoreItemsUIElementController> ()
			.Single (element => element.Item == Item).ButtonWasPressed ();
		return Object.FindObjectOfType<StoreDetailUIRoot> ();
	}

	public static bool Shows<T> () where T : Object
	{
		return Object.FindObjectOfType<T> () != null;
	}

	/// <summary>Whether the item's block is unlocked now and in the account as saved.</summary>
	public static bool BlockUnlockedAndSaved ()
	{
		BlockArchiveItem block = ArchiveController.SharedController.GetBlockItem (BlockId);
		PlayerAccount saved = MenuScene.SavedAccount ();
		return ArchiveController.SharedController.IsItemUnlocked (block) && saved != null && saved.Archive.GetBlockEntry (block).Unlocked;
	}

	/// <summary>
	/// Runs frames until the condition holds, letting real time pass between them for the receipt
	/// server's answers (the validator gives up after 30 s of game time); false after about 5 s.
	/// </summary>
	public static bool RunUntilAnswered (System.Func<bool> condition)
	{
		for (int i = 0; i < 500 && !condition (); i++)
		{
			Thread.Sleep (10);
			EngineHost.RunFrame ();
		}
		return condition ();
	}
}
