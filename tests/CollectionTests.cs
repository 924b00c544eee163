/*
 * Covers the collection pages: unlocking blocks, raising mastery levels, picking masteries, and
 * buying and inscribing sigils, each paid from the archive's valor and checked in the saved
 * account. Start builds a fresh menu world with the archive, then sets the account level and the
 * valor. Masteries and Sigils build on Start to open their pages, and Sigils stores the two
 * drag-and-drop tables in instance fields for Drag to use. Popups are found with FindObjectOfType
 * and pressed directly. Frames are run so closed popups disappear and pages reload before the
 * asserts. Persistence is checked through MenuScene.SavedAccount against the live archive.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CollectionTests
{
	/// <summary>
	/// These hold the inscribed slots and the owned sigils; they are set by Sigils and used only by
	/// the sigil tests.
	/// </summary>
	private CloneDragAndDropController inscribed;
	private CloneDragAndDropController collection;

	[Fact]
	public void UnlockingABlockPaysItsValorAndIsSaved ()
	{
		// With 150 valor and 50 left afterwards, unlocking block_1 costs 100.
		ArchiveController archive = Start (150);
		ArchiveBlocksUIPageController page = CollectionScene.BlocksPage ();
		EngineHost.RunFrames (1);

		// The first cell is block_1; pressing it loads the detail controller that the unlock goes
		// through.
		page.ItemTable.Cells[0].ButtonWasPressed ();
		page.DetailController.OnUnlockItemPressed ();
		Object.FindObjectOfType<BlockConfirmationDetailUIRoot> ().ConfirmationDetailController.OnConfirmButtonPressed ();
		// Two frames let the popup be destroyed and the page refresh its labels.
		EngineHost.RunFrames (2);

		BlockArchiveItem block = archive.GetBlockItem ("block_1");
		Assert.Equal (50, archive.ValorPoints);
		Assert.True (archive.IsItemUnlocked (block));
		Assert.Equal ("50", page.ValorLabel.text);
		// An unlocked cell hides its cost, and the detail hides its unlock button.
		Assert.False (page.ItemTable.Cells[0].CostLabel.gameObject.activeSelf);
		Assert.False (page.DetailController.UnlockButton.gameObject.activeSelf);
		Assert.Null (Object.FindObjectOfType<BlockConfirmationDetailUIRoot> ());
		// The saved account is read rather than the live one, to show the unlock was persisted.
		PlayerAccount saved = MenuScene.SavedAccount ();
		Assert.Equal (50, saved.Archive.ValorPoints);
		Assert.True (saved.Archive.GetBlockEntry (block).Unlocked);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ABlockBeyondTheValorIsRefusedAndTheShopButtonOpensTheStoreOnIt ()
	{
		World.Reset ();
		// This test uses the full main menu so that the shop button can switch tabs.
		MainMenu menu = MainMenuScene.Start (PlayerAccount.AccountLevel.Unlocked);
		ArchiveController archive = ArchiveController.SharedController;
		archive.ValorPoints = 10;
		// The blocks page is placed in the Collection view and given the tab bar.
		ArchiveBlocksUIPageController page = CollectionScene.BlocksPage (menu.Views[MenuViewSet.Collection].transform, menu.TabBar);
		string storeDetail = null;
		// This captures the item the store view is opened on.
		menu.Views[MenuViewSet.Store].OpeningViewWithDetail += item => storeDetail = item;
		menu.PressTab (MenuViewSet.Collection);
		EngineHost.RunFrames (1);

		page.ItemTable.Cells[0].ButtonWasPressed ();
		page.DetailController.OnUnlockItemPressed ();
		// With too little valor there is no confirmation, only a negation popup, whose shop button
		// opens the Store tab on block_a.
		Assert.Null (Object.FindObjectOfType<BlockConfirmationDetailUIRoot> ());
		Object.FindObjectOfType<BlockNegationDetailUIRoot> ().NegationDetailController.OnShopButtonPressed ();
		EngineHost.RunFrames (1);

		Assert.Equal (10, archive.ValorPoints);
		Assert.False (archive.IsItemUnlocked (archive.GetBlockItem ("block_a")));
		Assert.Equal (MenuViewSet.Store, menu.TabBar.CurrentView);
		Assert.Equal ("block_a", storeDetail);
		Assert.Null (Object.FindObjectOfType<BlockNegationDetailUIRoot> ());
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void RaisingTheMasteryLevelPaysValorAndTheActivatedMasteryIsSaved ()
	{
		// Starting with 150 valor at mastery level 0, one upgrade leaves 50 valor, and level 1
		// then allows one pick.
		ArchiveMasteriesUIPageController page = Masteries (150, 0);
		ArchiveMasteriesDetailUIController detail = page.DetailController;

		detail.OnUpgradeButtonPressed ();
		// a0x is activated in the same detail right after confirming, with no frame run in
		// between.
		Object.FindObjectOfType<MasteryLevelConfirmationDetailUIRoot> ().ConfirmationDetailController.OnConfirmButtonPressed ();
		Press (detail, "a0x").OnActivationButtonPressed ();
		EngineHost.RunFrames (2);

		Assert.Single (page.ItemTable.Cells);
		Assert.Equal (50, ArchiveController.SharedController.ValorPoints);
		Assert.Equal (1, Entry ().MasteryLevel);
		Assert.Equal (new[] { "a0x" }, Entry ().Masteries.Select (mastery => mastery.Identifier));
		Assert.Equal ("50", page.ValorLabel.text);
		Assert.Equal ("mastery_level_1", page.ItemTable.Cells[0].MasteryLevelSprite.spriteName);
		// Activating the mastery closed its popup.
		Assert.Null (detail.MasteryDetailUIController);
		Archive saved = MenuScene.SavedAccount ().Archive;
		Assert.Equal (50, saved.ValorPoints);
		Assert.Equal (1, saved.GetBlockEntry (Entry ().BlockItem).MasteryLevel);
		// The saved masteries must equal the live ones.
		Assert.Equal (Entry ().Masteries, saved.GetBlockEntry (Entry ().BlockItem).Masteries);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AMasteryLevelBeyondTheValorIsRefused ()
	{
		// 50 valor is below the 100 the upgrade took from 150 above, so a negation popup opens
		// instead of a confirmation.
		ArchiveMasteriesDetailUIController detail = Masteries (50, 0).DetailController;

		detail.OnUpgradeButtonPressed ();
		Assert.Null (Object.FindObjectOfType<MasteryLevelConfirmationDetailUIRoot> ());
		Object.FindObjectOfType<MasteryLevelNegationDetailUIRoot> ().OnCloseButtonPressed ();
		EngineHost.RunFrames (1);

		Assert.Null (Object.FindObjectOfType<MasteryLevelNegationDetailUIRoot> ());
		Assert.Equal (50, ArchiveController.SharedController.ValorPoints);
		Assert.Equal (0, Entry ().MasteryLevel);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void MasteryPicksKeepToTheTierRules ()
	{
		// At mastery level 2 with no valor, activations succeed, so only the count and the tier
		// order of picks are limited.
		ArchiveMasteriesDetailUIController detail = Masteries (0, 2).DetailController;

		Assert.False (Offered (detail, "a1x")); // tier 1 needs a tier 0 pick
		Press (detail, "a0x").OnActivationButtonPressed ();
		Assert.False (Offered (detail, "b1x")); // of the same tree
		Press (detail, "a1x").OnActivationButtonPressed ();
		Assert.False (Offered (detail, "b0x")); // no more picks than the mastery level, 2
		Assert.False (Offered (detail, "a0x", removal: true)); // a1x rests on it
		Press (detail, "a0y").OnActivationButtonPressed (); // replaces a0x in tier 0

		// a0y took a0x's place, and the list runs tier 0 then tier 1.
		Assert.Equal (new[] { "a0y", "a1x" }, Entry ().Masteries.Select (mastery => mastery.Identifier));
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ATreeWithoutAGridLeavesTheNextTreesMasteriesToPick ()
	{
		// With no grid on the first tree, b0x in the second tree can be picked at tier 0.
		ArchiveMasteriesDetailUIController detail = Masteries (0, 1, firstTreeHasGrid: false).DetailController;

		Press (detail, "b0x").OnActivationButtonPressed ();

		Assert.Equal (new[] { "b0x" }, Entry ().Masteries.Select (mastery => mastery.Identifier));
	}

	[Fact]
	public void ClosingAnEarlierMasteryPopupLeavesTheCurrentOneOpen ()
	{
		// Two popups are opened in turn, and the detail holds the later one as current.
		ArchiveMasteriesDetailUIController detail = Masteries (0, 1).DetailController;
		ArchiveMasteryDetailUIController earlier = Press (detail, "a0x");
		ArchiveMasteryDetailUIController current = Press (detail, "a0y");

		// Closing the earlier popup must not clear the detail's reference or destroy the current
		// popup.
		earlier.OnCloseButtonPressed ();
		EngineHost.RunFrames (1);

		// This uses != instead of Assert.NotNull because a destroyed Unity object compares equal
		// to null through its overloaded operator.
		Assert.True (current != null);
		Assert.Same (current, detail.MasteryDetailUIController);
	}

	[Fact]
	public void SigilsAreBoughtInscribedSwappedRemovedAndSaved ()
	{
		// Starting from 100 valor with 40 left, buying sigil_1 costs 60.
		ArchiveController archive = Sigils (100);
		SigilArchiveItem sigil = archive.GetSigilItem ("sigil_1");

		// Dropping collection slot 0 on inscribed slot 0 asks to buy. The later moves (slot 0 to
		// slot 2, slot 2 back to the collection, then the collection onto slot 1) leave the valor
		// at 40.
		Drag (collection, 0, inscribed.Items[0].transform);
		Object.FindObjectOfType<SigilConfirmationDetailUIRoot> ().ConfirmationDetailController.OnConfirmButtonPressed ();
		EngineHost.RunFrames (2);
		Drag (inscribed, 0, inscribed.Items[2].transform);
		Drag (inscribed, 2, collection.transform);
		Drag (collection, 0, inscribed.Items[1].transform);

		SigilSession session = archive.Archive.SigilSession;
		Assert.Equal (40, archive.ValorPoints);
		Assert.Equal (1, session.GetSigilEntry (sigil).Count);
		Assert.Equal (new[] { null, sigil.Sigil, null }, session.InscribedSigils);
		// Each slot shows an inscribed sigil component only where the session holds a sigil.
		Assert.Equal (new[] { false, true, false }, inscribed.Items.Select (slot => slot.GetComponentInChildren<InscribedSigilUIComponent> () != null));
		Archive saved = MenuScene.SavedAccount ().Archive;
		Assert.Equal (40, saved.ValorPoints);
		Assert.Equal (1, saved.SigilSession.GetSigilEntry (sigil).Count);
		Assert.Equal (session.InscribedSigils, saved.SigilSession.InscribedSigils);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ASigilBeyondTheValorIsRefused ()
	{
		ArchiveController archive = Sigils (30);

		// 30 valor is below the 60 cost, so the negation popup appears and nothing is bought.
		Drag (collection, 0, inscribed.Items[0].transform);
		Assert.Null (Object.FindObjectOfType<SigilConfirmationDetailUIRoot> ());
		Object.FindObjectOfType<SigilNegationDetailUIRoot> ().OnCloseButtonPressed ();
		EngineHost.RunFrames (1);

		Assert.Null (Object.FindObjectOfType<SigilNegationDetailUIRoot> ());
		Assert.Equal (30, archive.ValorPoints);
		Assert.Equal (0, archive.Archive.SigilSession.GetSigilEntry (archive.GetSigilItem ("sigil_1")).Count);
		// All three inscribed slots stay empty.
		Assert.Equal (new Sigil[3], archive.Archive.SigilSession.InscribedSigils);
		Assert.Empty (EngineHost.Exceptions);
	}

	/// <summary>A fresh account made Unlocked (saved on the next frame), its archive holding the valor.</summary>
	private static ArchiveController Start (int valor)
	{
		World.Reset ();
		EngineHost.Build (() =>
		{
			MenuScene.Account ();
			MenuScene.Options ();
			MenuScene.Music ();
			MenuScene.Clips (MenuScene.SelectClip, MenuScene.CancelClip);
			CollectionScene.Archive ();
		});
		// The level is set before the valor; tests run frames before reading the saved account.
		PlayerAccountController.SharedController.Level = PlayerAccount.AccountLevel.Unlocked;
		ArchiveController.SharedController.ValorPoints = valor;
		return ArchiveController.SharedController;
	}

	/// <summary>The masteries page listing the unlocked block_1 at the mastery level, its detail open.</summary>
	private static ArchiveMasteriesUIPageController Masteries (int valor, int masteryLevel, bool firstTreeHasGrid = true)
	{
		ArchiveController archive = Start (valor);
		// block_1 is unlocked and its level is set before the page is built, so the page lists it.
		archive.UnlockItem (archive.GetBlockItem ("block_1"), true);
		Entry ().MasteryLevel = masteryLevel;
		ArchiveMasteriesUIPageController page = CollectionScene.MasteriesPage (firstTreeHasGrid);
		// ReloadItems followed by one frame makes sure the cell exists before it is pressed.
		page.ReloadItems ();
		EngineHost.RunFrames (1);
		page.ItemTable.Cells[0].ButtonWasPressed ();
		return page;
	}

	private static BlockArchiveEntry Entry ()
	{
		ArchiveController archive = ArchiveController.SharedController;
		return archive.Archive.GetBlockEntry (archive.GetBlockItem ("block_1"));
	}

	/// <summary>Presses the mastery's button in the trees; the popup it opens.</summary>
	private static ArchiveMasteryDetailUIController Press (ArchiveMasteriesDetailUIController detail, string mastery)
	{
		// Single throws unless exactly one button carries the name, so mastery names must be
		// unique across all trees.
		detail.OnMasteryPressed (detail.MasteriesTreesContainer.GetComponentsInChildren<UIButton> ().Single (slot => slot.name == mastery).gameObject);
		return detail.MasteryDetailUIController;
	}

	/// <summary>Whether the mastery's popup offers its activation (or removal); the popup is closed again.</summary>
	private static bool Offered (ArchiveMasteriesDetailUIController detail, string mastery, bool removal = false)
	{
		ArchiveMasteryDetailUIController popup = Press (detail, mastery);
		// The removal flag picks which button is checked, and activeSelf tells whether the popup
		// offers it.
		bool offered = (removal ? popup.RemoveButton : popup.ActivationButton).gameObject.activeSelf;
		// The popup is closed so that the next Press starts without it.
		popup.OnCloseButtonPressed ();
		return offered;
	}

	/// <summary>The sigils page over a fresh account holding the valor, its slots loaded.</summary>
	private ArchiveController Sigils (int valor)
	{
		ArchiveController archive = Start (valor);
		ArchiveSigilsUIPageController page = CollectionScene.SigilsPage ();
		// These are the tables' drag-and-drop controllers that Drag moves items between.
		inscribed = page.InscribedSigilsTable.GetComponent<CloneDragAndDropController> ();
		collection = page.CollectionSigilsTable.GetComponent<CloneDragAndDropController> ();
		EngineHost.RunFrames (1);
		return archive;
	}

	/// <summary>Drags the slot onto the target as NGUI does (start, move the clone, end), then lets the page reload.</summary>
	private static void Drag (CloneDragAndDropController from, int slot, Transform onto)
	{
		from.Items[slot].OnDragStart ();
		// The clone is moved by the world offset from the slot to the target, passed as x and y
		// only.
		Vector3 delta = onto.position - from.Items[slot].transform.position;
		from.Clone.OnDrag (new Vector2 (delta.x, delta.y));
		from.Clone.OnDragEnd ();
		// Two frames let the page reload its slots.
		EngineHost.RunFrames (2);
	}
}
