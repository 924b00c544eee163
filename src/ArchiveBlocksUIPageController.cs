/*
 * Archive page that lists every block item and drives its unlock flow. On enable it loads all
 * items from ArchiveController, redraws the detail panel and listens for the panel's unlock
 * button; choosing a row shows that item in the panel. An unlock press is first offered to
 * ItemUnlockButtonPressed listeners, who may veto it. If the Valor balance covers the cost a
 * confirmation popup opens, otherwise a negation popup. Confirming unlocks the item, refreshes the
 * balance and the cell, and raises ItemUnlocked; the negation popup can send the player to the
 * store tab.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ArchiveBlocksUIPageController : ArchiveBlocksListUIPageController
{
	public event Action<ArchiveBlocksUIPageController, BlockArchiveItem> ItemUnlocked;
	public event Action<ArchiveBlocksUIPageController, BlockArchiveItem, ArchiveBlocksListUIPageController.ArchiveBlockClickedAllowContext> ItemUnlockButtonPressed;

	
	[SerializeField]
	private ArchiveBlockDetailUIController detailController;
	
	[SerializeField]
	BlockConfirmationDetailUIRoot confirmationDetailPrefab;
	
	[SerializeField]
	BlockNegationDetailUIRoot negationDetailPrefab;

	BlockConfirmationDetailUIRoot confirmationDetailUIRoot;
	
	BlockNegationDetailUIRoot negationDetailUIRoot;
	
	
	public ArchiveBlockDetailUIController DetailController
	{
		get { return detailController; }
	}
	
	public BlockConfirmationDetailUIRoot ConfirmationDetailPrefab
	{
		get { return confirmationDetailPrefab; }
	}
	
	public BlockNegationDetailUIRoot NegationDetailPrefab
	{
		get { return negationDetailPrefab; }
	}
	
	
	public override void ReloadItems()
	{
		// Copies the items into a new list, so the table gets its own list.
		var items = new List<BlockArchiveItem>();
		var archiveController = ArchiveController.SharedController;
		var blockArchiveItems = archiveController.BlockArchiveItems;
		
		foreach (var item in blockArchiveItems)
			items.Add(item);
		
		ReloadData(items);
	}

	public override void OnEnable()
	{
		base.OnEnable();
		ReloadItems();
		if (DetailController != null && DetailController.Item != null)
			DetailController.SetupDetailInfo();
		
		// Paired with the removal in OnDisable, so each enable adds one subscription.
		DetailController.UnlockItemPressed += UIControllerUnlockSelected;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		DetailController.UnlockItemPressed -= UIControllerUnlockSelected;
	}

	public override void OpenDetail()
	{
		base.OpenDetail();
		DetailController.gameObject.SetActive(true);
		// Setting Item redraws the panel. SelectedIndex must be a valid index into
		// ItemTable.Items.
		DetailController.Item = ItemTable.Items[ItemTable.SelectedIndex];
	}
	
	void UIControllerUnlockSelected(ArchiveBlockDetailUIController detailController)
	{
		if (detailController == null)
			return;
		
		// AllowSelection starts as true, so the flow continues unless a listener turns it off.
		var context = new ArchiveBlocksListUIPageController.ArchiveBlockClickedAllowContext { AllowSelection = true };
		EventUtilities.Notify(ItemUnlockButtonPressed, this, detailController.Item, context);
		
		if (!context.AllowSelection)
			return;
		
		MusicController.SharedController.PlayMenuSelectSFX();
		
		// A cost equal to the balance counts as affordable. For example, a cost of 50 with 50
		// points opens the confirmation popup, while 49 points opens the negation popup.
		if (detailController.Item.ValorCost <= ArchiveController.SharedController.ValorPoints)
			InstantiateConfirmationPopUp(detailController);
		else
			InstantiateNegationPopUp(detailController);
	}
	
	void InstantiateConfirmationPopUp(ArchiveBlockDetailUIController detailController)
	{
		// Each kind of popup is held in a single field. A later popup replaces the reference, and
		// dismissal acts only on the stored one.
		confirmationDetailUIRoot = (BlockConfirmationDetailUIRoot)Instantiate(confirmationDetailPrefab);
		confirmationDetailUIRoot.SetupUI(detailController.Item);
		BeginListeningToConfirmationDetailUIEvents(confirmationDetailUIRoot);
	}
	
	void InstantiateNegationPopUp(ArchiveBlockDetailUIController detailController)
	{
		negationDetailUIRoot = (BlockNegationDetailUIRoot)Instantiate(negationDetailPrefab);
		negationDetailUIRoot.SetupUI(detailController.Item);
		BeginListeningToNegationDetailUIEvents(negationDetailUIRoot);
	}
	
	void BeginListeningToConfirmationDetailUIEvents(BlockConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		if (confirmationDetailUIRoot == null)
			return;
		
		confirmationDetailUIRoot.CloseButtonPressed += ArchiveConfirmationDetailUICloseButtonPressed;
		confirmationDetailUIRoot.ConfirmButtonPressed += ArchiveConfirmationDetailUIConfirmButtonPressed;
	}
	
	void BeginListeningToNegationDetailUIEvents(BlockNegationDetailUIRoot negationDetailUIRoot)
	{
		if (negationDetailUIRoot == null)
			return;
		
		negationDetailUIRoot.CloseButtonPressed += ArchiveNegationDetailUICloseButtonPressed;
		negationDetailUIRoot.ShopButtonPressed += ArchiveNegationDetailUIShopButtonPressed;
	}

	public void ArchiveConfirmationDetailUICloseButtonPressed(BlockConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		DismissConfirmationDetailRoot(confirmationDetailUIRoot);
	}
	
	public void ArchiveNegationDetailUICloseButtonPressed(BlockNegationDetailUIRoot negationDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		DismissNegationDetailRoot(negationDetailUIRoot);
	}

	public void ArchiveConfirmationDetailUIConfirmButtonPressed(BlockConfirmationDetailUIRoot confirmationDetailUIRoot, BlockConfirmationDetailUIController confirmationDetailController)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		
		// If the unlock fails, nothing is refreshed and the popup stays open.
		if (ArchiveController.SharedController.UnlockItem(confirmationDetailController.Item, false))
		{
			RefreshValorLabel();
			ReloadItemData();
			DismissConfirmationDetailRoot(confirmationDetailUIRoot);
			
			EventUtilities.Notify(ItemUnlocked, this, confirmationDetailController.Item);
		}
	}

	public void ArchiveNegationDetailUIShopButtonPressed(BlockNegationDetailUIRoot negationDetailUIRoot, BlockNegationDetailUIController negationDetailController)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		// Switches the tab bar to the store view, passing the item's Identifier.
		TabBarController.SetView(MenuViewSet.Store, negationDetailController.Item.Identifier);
		DismissNegationDetailRoot(negationDetailUIRoot);
	}

	void DismissConfirmationDetailRoot(BlockConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		// The identity check limits dismissal to the popup this page last created. Clearing the
		// field afterwards makes a repeat call do nothing.
		if (confirmationDetailUIRoot == null || confirmationDetailUIRoot != this.confirmationDetailUIRoot)
			return;
		
		EndListeningToConfirmationDetailUIEvents(confirmationDetailUIRoot);
		Destroy(confirmationDetailUIRoot.gameObject);
		this.confirmationDetailUIRoot = null;
	}

	void DismissNegationDetailRoot(BlockNegationDetailUIRoot negationDetailUIRoot)
	{
		if (negationDetailUIRoot == null || negationDetailUIRoot != this.negationDetailUIRoot)
			return;
		
		EndListeningToNegationDetailUIEvents(negationDetailUIRoot);
		Destroy(negationDetailUIRoot.gameObject);
		this.negationDetailUIRoot = null;
	}
	
	void EndListeningToConfirmationDetailUIEvents(BlockConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		if (confirmationDetailUIRoot == null)
			return;
		
		confirmationDetailUIRoot.CloseButtonPressed -= ArchiveConfirmationDetailUICloseButtonPressed;
		confirmationDetailUIRoot.ConfirmButtonPressed -= ArchiveConfirmationDetailUIConfirmButtonPressed;
	}
	
	void EndListeningToNegationDetailUIEvents(BlockNegationDetailUIRoot negationDetailUIRoot)
	{
		if (negationDetailUIRoot == null)
			return;
		
		negationDetailUIRoot.CloseButtonPressed -= ArchiveNegationDetailUICloseButtonPressed;
		negationDetailUIRoot.ShopButtonPressed -= ArchiveNegationDetailUIShopButtonPressed;
	}
}
