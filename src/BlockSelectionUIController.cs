/*
 * Runs a block-picking panel for one turret while the battlefield is being built. It attaches to
 * the panel, the turret's builder and later store events only after the gameplay controller
 * reports that building has begun and interaction is allowed, and it detaches all of them in
 * OnDisable. Table rows come from the archive's block items, minus a hide list, and are filtered
 * to unlocked items unless the show-all toggle is on. Each popup (block detail, confirmation,
 * store detail, purchase wait, purchase error) is built from a prefab and kept in a field. Its
 * dismiss method acts only on that same instance, and then unsubscribes, destroys the popup and
 * clears the field. actualBuilderIndex marks which slot of the turret's sorted blocks a new
 * selection replaces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class BlockSelectionUIController : MonoBehaviour
{
	[SerializeField]
	private BlockSelectionUIRoot uiRoot;
	[SerializeField]
	private GameplayController gameplay;
	[SerializeField]
	private BlockDetailUIRoot blockDetailPrefab;
	[SerializeField]
	private StoreDetailUIRoot storeDetailPrefab;
	[SerializeField]
	private BlockConfirmationDetailUIRoot confirmationDetailPrefab;
	[SerializeField]
	private GameObject purchasewaitUIPrefab;
	[SerializeField]
	private PurchaseCompletedUIRoot purchaseCompletedUIPrefab;
	[SerializeField]
	private PurchaseErrorUIRoot purchaseErrorUIPrefab;
	[SerializeField]
	private List<string> identifiersOfBlocksToHide;
	/// <summary>
	/// These fields hold the popup that is currently open. The dismiss methods compare their
	/// argument with the field, so an instance that is not the stored one is ignored.
	/// </summary>
	private GameObject purchaseWaitUIRoot;
	private PurchaseErrorUIRoot purchaseErrorUIRoot;
	private BlockDetailUIRoot blockDetailUIRoot;
	private StoreDetailUIRoot storeDetailUIRoot;
	private BlockConfirmationDetailUIRoot confirmationDetailUIRoot;
	[SerializeField]
	private int turretIndex;
	/// <summary>
	/// Index into Turret.SortedBlocks of the slot being chosen. It is reset to 0 when building
	/// starts and grows by one per confirmed block. When auto-building finishes it jumps to the
	/// block count.
	/// </summary>
	private int actualBuilderIndex;
	/// <summary>
	/// Raised through EventUtilities.Notify with the chosen block prefab, only after
	/// BlockConfirmlButtonPressed passes its root, cell and builder checks.
	/// </summary>
	public event Action<BlockSelectionUIController, Block> BlockSelectionConfirmed;
	public BlockSelectionUIRoot UIRoot
	{
		get { return this.uiRoot; }
	}
	public GameplayController Gameplay
	{
		get { return this.gameplay; }
	}
	public BlockDetailUIRoot BlockDetailPrefab
	{
		get { return this.blockDetailPrefab; }
	}
	public StoreDetailUIRoot StoreDetailPrefab
	{
		get { return this.storeDetailPrefab; }
	}
	public BlockConfirmationDetailUIRoot ConfirmationDetailPrefab
	{
		get { return this.confirmationDetailPrefab; }
	}
	public GameObject PurchaseWaitUIPrefab
	{
		get { return this.purchasewaitUIPrefab; }
	}
	public PurchaseCompletedUIRoot PurchaseCompletedUIPrefab
	{
		get { return this.purchaseCompletedUIPrefab; }
	}
	public PurchaseErrorUIRoot PurchaseErrorUIPrefab
	{
		get { return this.purchaseErrorUIPrefab; }
	}
	public List<string> IdentifiersOfBlocksToHide
	{
		get { return this.identifiersOfBlocksToHide; }
	}
	public int TurretIndex
	{
		get { return this.turretIndex; }
	}
	public int ActualBuilderIndex
	{
		get { return this.actualBuilderIndex; }
		set { this.actualBuilderIndex = value; }
	}
	public Turret Turret
	{
		get { return this.Gameplay == null ? null : this.Gameplay.GetTurret(this.TurretIndex); }
	}
	private bool OnlyShowUnlockedBlocks
	{
		// True only when the toggle exists and is unchecked. If the root or the toggle is missing,
		// the result is false, so every non-hidden block is listed.
		get { return this.UIRoot != null && this.UIRoot.ShowAllToggle != null && !this.UIRoot.ShowAllToggle.Toggle.value; }
	}
	public void OnEnable()
	{
		this.BeginListeningToGameplayEvents();
		// Archive updates, such as unlocks and purchases, reload the table using the current
		// toggle mode.
		ArchiveController.SharedController.ArchiveInfoUpdated += this.ArchiveInfoWasUpdated;
		// Cancelling first keeps repeated enables from queueing two reloads. ReloadTableData also
		// cancels this call, so a reload within 0.3 s replaces it. Both calls refer to the method
		// by name, so renaming AutoReloadTableData breaks them silently.
		this.CancelInvoke ("AutoReloadTableData");
		this.Invoke ("AutoReloadTableData", 0.3f);
	}
	private void AutoReloadTableData()
	{
		this.ReloadTableData(this.OnlyShowUnlockedBlocks);
	}
	public void OnDisable()
	{
		this.EndListeningToGameplayEvents();
		this.EndListeningToRootEvents();
		this.EndListeningToBuilderEvents();
		// The check keeps OnDisable from using SharedController when no shared archive controller
		// exists.
		if (ArchiveController.IsSharedControllerCreated)
		{
			ArchiveController.SharedController.ArchiveInfoUpdated -= this.ArchiveInfoWasUpdated;
		}
	}
	private void ArchiveInfoWasUpdated(ArchiveController controller)
	{
		this.ReloadTableData(this.OnlyShowUnlockedBlocks);
	}
	private void BeginListeningToGameplayEvents()
	{
		if (this.Gameplay == null)
		{
			return;
		}
		this.Gameplay.BeginBattlefieldBuilding += this.GameplayDidStartBuilding;
	}
	private void EndListeningToGameplayEvents()
	{
		if (this.Gameplay == null)
		{
			return;
		}
		this.Gameplay.BeginBattlefieldBuilding -= this.GameplayDidStartBuilding;
	}
	private void GameplayDidStartBuilding(GameplayController gameplayController)
	{
		// Events from another gameplay controller are ignored. If building interaction is
		// disabled, the panel is dismissed and no root or builder listeners are attached.
		if (gameplayController == null || gameplayController != this.Gameplay || this.DidDismissUI())
		{
			return;
		}
		// A new building round starts at the first sorted slot.
		this.actualBuilderIndex = 0;
		this.BeginListeningToRootEvents();
		this.BeginListeningToBuilderEvents();
		this.SetupIndicatorContainer();
		this.SetupAbilityIconsContainer();
	}
	private bool DidDismissUI()
	{
		// The UI is dismissed when building interaction is disabled.
		bool interactionDisabled = this.Gameplay.BuildingInteractionDisabled;
		if (interactionDisabled)
		{
			this.DismissUIRoot();
		}
		return interactionDisabled;
	}
	private void BeginListeningToRootEvents()
	{
		if (this.UIRoot == null)
		{
			return;
		}
		// The unlock button opens the block detail popup, and the buy button opens the store
		// detail popup.
		this.UIRoot.CommitItemSelected += this.ItemWasSelected;
		this.UIRoot.CommitUnlockButtonPressed += this.BlockDetailButtonPressed;
		this.UIRoot.CommitConfirmButtonPressed += this.BlockConfirmlButtonPressed;
		this.UIRoot.CommitBuyButtonPressed += this.StoreDetailButtonPressed;
		this.UIRoot.TogglePressed += this.ShowAllToggleWasPressed;
		this.UIRoot.MenuButtonPressed += this.MenuButtonWasPressed;
	}
	private void EndListeningToRootEvents()
	{
		if (this.UIRoot == null)
		{
			return;
		}
		this.UIRoot.CommitItemSelected -= this.ItemWasSelected;
		this.UIRoot.CommitUnlockButtonPressed -= this.BlockDetailButtonPressed;
		this.UIRoot.CommitConfirmButtonPressed -= this.BlockConfirmlButtonPressed;
		this.UIRoot.CommitBuyButtonPressed -= this.StoreDetailButtonPressed;
		this.UIRoot.TogglePressed -= this.ShowAllToggleWasPressed;
		this.UIRoot.MenuButtonPressed -= this.MenuButtonWasPressed;
	}
	private void MenuButtonWasPressed(BlockSelectionUIRoot root)
	{
		AppController.SharedController.LoadScene(SceneConfig.Scenes.MainMenu);
	}
	public void StoreDetailButtonPressed(BlockSelectionUIRoot root, BlockSelectionUICellController itemCell)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		this.storeDetailUIRoot = Instantiate(this.StoreDetailPrefab);
		// The store item is found by the archive identifier of the cell's item, which links the
		// archive entry to its purchasable item.
		StoreItemConfig storeItem = StoreController.SharedController.GetItemFromArchiveId(itemCell.Item.Identifier);
		this.storeDetailUIRoot.SetupUI(storeItem);
		this.BeginListeningToStoreDetailUIEvents(this.storeDetailUIRoot);
	}
	private void BeginListeningToStoreDetailUIEvents(StoreDetailUIRoot storeDetailUIRoot)
	{
		if (storeDetailUIRoot == null)
		{
			return;
		}
		storeDetailUIRoot.CloseButtonPressed += this.StoreDetailUICloseButtonPressed;	
		storeDetailUIRoot.BuyButtonPressed += this.StoreDetailUIBuyButtonPressed;
	}
	public void BlockDetailButtonPressed(BlockSelectionUIRoot root, BlockSelectionUICellController itemCell)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		this.blockDetailUIRoot = Instantiate(this.BlockDetailPrefab);
		this.blockDetailUIRoot.SetupUI(itemCell.Item);
		this.BeginListeningToBlockDetailUIEvents(this.blockDetailUIRoot);
	}
	private void BeginListeningToBlockDetailUIEvents(BlockDetailUIRoot blockDetailUIRoot)
	{
		if (blockDetailUIRoot == null)
		{
			return;
		}
		blockDetailUIRoot.CloseButtonPressed += this.BlockDetailUICloseButtonPressed;	
		blockDetailUIRoot.BuyButtonPressed += this.BlockDetailUIBuyButtonPressed;
	}
	public void StoreDetailUICloseButtonPressed(StoreDetailUIRoot storeDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		this.DimissStoreDetailRoot(storeDetailUIRoot);
	}	
	public void StoreDetailUIBuyButtonPressed(StoreDetailUIRoot storeDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		// The wait overlay and the store listeners are set up before Purchase, so a completion or
		// error raised during the call still reaches the handlers. The store detail popup closes
		// at once, and the overlay stays until StorePurchaseCompleted or PurchaseErrorWasRaised
		// removes it.
		this.purchaseWaitUIRoot = Instantiate(this.PurchaseWaitUIPrefab);
		this.BeginListeningToStoreEvents();
		StoreController.SharedController.Purchase(storeDetailUIRoot.Element);
		this.DimissStoreDetailRoot(storeDetailUIRoot);
	}
	public void BlockDetailUICloseButtonPressed(BlockDetailUIRoot blockDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		this.DimissBlockDetailRoot(blockDetailUIRoot);
	}	
	public void BlockDetailUIBuyButtonPressed(BlockDetailUIRoot blockDetailUIRoot, ArchiveBlockDetailUIController detailController)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		// Unlocking takes two popups: the detail popup stays open beneath the confirmation popup
		// until the player confirms or closes it.
		this.InstantiateConfirmationPopUp(detailController);
	}
	private void InstantiateConfirmationPopUp(ArchiveBlockDetailUIController detailController)
	{
		this.confirmationDetailUIRoot = Instantiate(this.confirmationDetailPrefab);
		this.confirmationDetailUIRoot.SetupUI(detailController.Item);
		this.BeginListeningToConfirmationDetailUIEvents(this.confirmationDetailUIRoot);
	}
	private void BeginListeningToConfirmationDetailUIEvents(BlockConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		if (confirmationDetailUIRoot == null)
		{
			return;
		}
		confirmationDetailUIRoot.CloseButtonPressed += this.ArchiveConfirmationDetailUICloseButtonPressed;	
		confirmationDetailUIRoot.ConfirmButtonPressed += this.ArchiveConfirmationDetailUIConfirmButtonPressed;
	}	
	public void ArchiveConfirmationDetailUICloseButtonPressed(BlockConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		this.DismissConfirmationDetailRoot(confirmationDetailUIRoot);
	}
	public void ArchiveConfirmationDetailUIConfirmButtonPressed(BlockConfirmationDetailUIRoot confirmationDetailUIRoot, BlockConfirmationDetailUIController confirmationDetailController)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		// After the unlock, the label shows the archive's current valor points. The table is then
		// reloaded so the newly unlocked block appears in unlocked-only mode.
		ArchiveController.SharedController.UnlockItem(confirmationDetailController.Item, false);
		this.UIRoot.ShowAllToggle.ValorPointsLabel.text = ArchiveController.SharedController.ValorPoints.ToString();
		this.ReloadTableData(this.OnlyShowUnlockedBlocks);
		this.DismissConfirmationDetailRoot(confirmationDetailUIRoot);
		// The block detail popup under the confirmation is closed through the stored field,
		// because only the confirmation popup is passed in here.
		this.DimissBlockDetailRoot(this.blockDetailUIRoot);
	}
	private void DismissConfirmationDetailRoot(BlockConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		// A null argument or a popup other than the stored one returns early, so a second call for
		// the same popup does nothing.
		if (confirmationDetailUIRoot == null || confirmationDetailUIRoot != this.confirmationDetailUIRoot)
		{
			return;
		}
		this.EndListeningToConfirmationDetailUIEvents(confirmationDetailUIRoot);
		Destroy(confirmationDetailUIRoot.gameObject);
		this.confirmationDetailUIRoot = null;
	}
	private void EndListeningToConfirmationDetailUIEvents(BlockConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		if (confirmationDetailUIRoot == null)
		{
			return;
		}
		confirmationDetailUIRoot.CloseButtonPressed -= this.ArchiveConfirmationDetailUICloseButtonPressed;	
		confirmationDetailUIRoot.ConfirmButtonPressed -= this.ArchiveConfirmationDetailUIConfirmButtonPressed;
	}
	private void DimissStoreDetailRoot(StoreDetailUIRoot storeDetailUIRoot)
	{
		if (storeDetailUIRoot == null || storeDetailUIRoot != this.storeDetailUIRoot)
		{
			return;
		}
		this.EndListeningToStoreDetailUIEvents(storeDetailUIRoot);
		Destroy(storeDetailUIRoot.gameObject);
		this.storeDetailUIRoot = null;
	}
	private void EndListeningToStoreDetailUIEvents(StoreDetailUIRoot storeDetailUIRoot)
	{
		if (storeDetailUIRoot == null)
		{
			return;
		}
		storeDetailUIRoot.CloseButtonPressed -= this.StoreDetailUICloseButtonPressed;	
		storeDetailUIRoot.BuyButtonPressed -= this.StoreDetailUIBuyButtonPressed;
	}
	private void DimissBlockDetailRoot(BlockDetailUIRoot blockDetailUIRoot)
	{
		if (blockDetailUIRoot == null || blockDetailUIRoot != this.blockDetailUIRoot)
		{
			return;
		}
		this.EndListeningToBlockDetailUIEvents(blockDetailUIRoot);
		Destroy(blockDetailUIRoot.gameObject);
		this.blockDetailUIRoot = null;
	}
	private void EndListeningToBlockDetailUIEvents(BlockDetailUIRoot blockDetailUIRoot)
	{
		if (blockDetailUIRoot == null)
		{
			return;
		}
		blockDetailUIRoot.CloseButtonPressed -= this.BlockDetailUICloseButtonPressed;	
		blockDetailUIRoot.BuyButtonPressed -= this.BlockDetailUIBuyButtonPressed;
	}
	private void BlockConfirmlButtonPressed(BlockSelectionUIRoot root, BlockSelectionUICellController itemCell)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		Builder builder;
		// The checks run left to right. The builder is fetched and assigned only if the root is
		// this panel's root and the cell is non-null. A null builder also aborts.
		if (!this.IsRootValid(root) || itemCell == null || (builder = this.GetBuilder(this.Turret)) == null)
		{
			return;
		}
		// Listeners hear the choice before the builder advances. The builder's finished
		// notification is sent only when BuilderCompleted is already true after the progress step.
		EventUtilities.Notify(this.BlockSelectionConfirmed, this, itemCell.Item.Block);
		builder.NotifyBuildingProgressed();
		if (builder.BuilderCompleted)
		{
			builder.NotifyBuildingFinished();
		}
		// The confirmed cell is locked: its confirm button is hidden, its toggle is disabled and
		// the table selection is cleared.
		itemCell.ConfirmButton.gameObject.SetActive(false);
		itemCell.Toggle.enabled = false;
		root.ItemTable.SelectedCellIndentifier = null;
		// Moving to the next slot makes the next selection replace the following sorted block. The
		// indicator shows how many blocks the turret now holds. The panel stays hidden until
		// BuilderIsReady shows it again.
		this.ActualBuilderIndex++;
		this.UIRoot.IndicatorContainer.ActualIndex = this.Turret.Blocks.Count;
		this.UIRoot.IndicatorContainer.UpdateUI();
		this.UIRoot.ShowOrHideUI(false);
	}
	private void ItemWasSelected(BlockSelectionUIRoot root, BlockSelectionUICellController itemCell)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		Builder builder;
		if (!this.IsRootValid(root) || itemCell == null || (builder = this.GetBuilder(this.Turret)) == null || this.TurretHasBlock(itemCell.Item.Block.name))
		{
			this.SetupItemTableCells();
			return;
		}
		root.ItemTable.SelectedCellIndentifier = itemCell.Item.Identifier;
		// This replaces the block in the current slot with the chosen prefab. Only the selected
		// cell's confirm button is then shown.
		this.AddOrRemoveBlock(builder, itemCell.Item.Block);
		this.SetupItemTableCells();
		this.SetupItemCellsConfirmButtons();
	}
	private void ShowAllToggleWasPressed(BlockSelectionUIRoot root, BlockSelectionShowAllUIController toggle)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		this.ReloadTableData(this.OnlyShowUnlockedBlocks);
		// Toggles and confirm buttons are applied again 0.1 s after the reload. Invoke finds these
		// methods by name, so renaming them breaks these calls silently.
		this.Invoke ("SetupItemTableCells", 0.1f);
		this.Invoke ("SetupItemCellsConfirmButtons", 0.1f);
	}
	private bool IsRootValid(BlockSelectionUIRoot root)
	{
		// The event must come from this controller's own root; roots of other panels are rejected.
		return root != null && root.Equals(this.UIRoot);		
	}
	private Builder GetBuilder(Turret turret)
	{
		if (this.Gameplay == null)
		{
			return null;
		}
		return this.GetBuilder(turret, this.Gameplay.BuilderCoordinator);
	}
	private Builder GetBuilder(Turret turret, BuilderCoordinator builderCoordinator)
	{
		if (builderCoordinator == null)
		{
			return null;
		}
		return builderCoordinator.GetBuilder(turret);
	}
	private void AddOrRemoveBlock(Builder builder, Block blockPrefab)
	{
		// Removal runs before addition. Example: SortedBlocks is [A, B] and ActualBuilderIndex is
		// 1; choosing C removes B and then adds C. At index 2, nothing is removed and C is only
		// added.
		this.ShouldRemoveBlock(builder, blockPrefab);
		this.ShouldAddBlock(builder, blockPrefab);
	}
	private void ShouldRemoveBlock(Builder builder, Block blockPrefab)
	{
		Turret turret = this.Turret;
		// The Count check keeps the index inside the list. A null entry at that slot means nothing
		// is removed.
		if (turret != null && turret.SortedBlocks.Count > this.ActualBuilderIndex && turret.SortedBlocks[this.ActualBuilderIndex] != null)
		{
			Block block = turret.SortedBlocks[this.ActualBuilderIndex];
			builder.RemoveActor(block);
		}
	}
	private void ShouldAddBlock(Builder builder, Block blockPrefab)
	{
		// A block whose name the turret already has is not added again, so the turret holds at
		// most one block per name.
		if (this.Turret == null || this.TurretHasBlock(blockPrefab.name))
		{
			return;
		}
		builder.AddActor(blockPrefab);
	}
	private void ReloadTableData(bool getOnlyUnlockedBlocks)
	{
		if (this.UIRoot == null)
		{
			return;
		}
		// A pending auto reload is dropped because this reload replaces it.
		this.CancelInvoke ("AutoReloadTableData");
		List<BlockArchiveItem> items = this.GetBlocks(getOnlyUnlockedBlocks);
		this.UIRoot.ReloadItemsData(items);
		// Toggles are set again after the rows change, so the checked cells match the turret's
		// contents.
		this.SetupItemTableCells();
	}
	private void SetupIndicatorContainer()
	{
		if (this.UIRoot == null || this.UIRoot.IndicatorContainer == null)
		{
			return;
		}
		// The indicator starts at 1 at the beginning of each building round.
		this.UIRoot.IndicatorContainer.ActualIndex = 1;
		this.UIRoot.IndicatorContainer.SetupUI();
	}
	private void SetupAbilityIconsContainer()
	{
		if (this.UIRoot == null || this.UIRoot.AbilityIconsContainer == null || this.Turret == null)
		{
			return;
		}
		this.UIRoot.AbilityIconsContainer.Turret = this.Turret;
	}
	private Vector2 CalculateUIRootSize()
	{
		float screenRatio = (float) Screen.width / (float) Screen.height;
		int height = this.UIRoot.Root.manualHeight;
		// Width is the root's manual height times the screen aspect ratio, rounded down. Example:
		// a 1920x1080 screen with manualHeight 720 gives 1920/1080 × 720 = 1280.
		int width = Mathf.FloorToInt(height * screenRatio);
		Vector2 uiRootSize = new Vector2(width, height);
		return uiRootSize;
	}
	private List<BlockArchiveItem> GetBlocks(bool getOnlyUnlockedBlocks)
	{
		if (getOnlyUnlockedBlocks)
		{
			return this.GetUnlockedBlocks();
		}
		return this.GetAllBlocks();
	}
	private List<BlockArchiveItem> GetUnlockedBlocks()
	{
		List<BlockArchiveItem> items = new List<BlockArchiveItem>();
		ArchiveController controller = ArchiveController.SharedController;
		foreach (BlockArchiveItem item in controller.BlockArchiveItems)
		{
			// Items that are locked or listed for hiding are skipped. The rest keep the archive's
			// order.
			if (!controller.IsItemUnlocked(item) || this.IdentifiersOfBlocksToHide.Contains(item.Identifier))
			{
				continue;
			}
			items.Add(item);
		}
		return items;
	}
	private List<BlockArchiveItem> GetAllBlocks()
	{
		List<BlockArchiveItem> items = new List<BlockArchiveItem>();
		ArchiveController controller = ArchiveController.SharedController;
		foreach (BlockArchiveItem item in controller.BlockArchiveItems)
		{
			if (this.IdentifiersOfBlocksToHide.Contains(item.Identifier))
			{
				continue;
			}
			items.Add(item);
		}
		return items;
	}
	private void SetupItemTableCells()
	{
		BlockSelectionUITableController table = this.UIRoot.ItemTable;
		foreach (BlockSelectionUICellController cell in table.Cells)
		{
			// A toggle is checked only when the turret has a block with the item's name and the
			// item is unlocked. A locked item shows unchecked even if a block of that name is on
			// the turret.
			cell.Toggle.value = this.IsItemSelected(cell.Item);
		}
	}
	private void SetupItemCellsConfirmButtons()
	{
		BlockSelectionUITableController table = this.UIRoot.ItemTable;
		foreach (BlockSelectionUICellController cell in table.Cells)
		{
			// Only the cell at the table's SelectedIndex shows its confirm button; every other
			// cell hides it.
			cell.ConfirmButton.gameObject.SetActive(cell.Index == table.SelectedIndex);
		}
	}
	private bool IsItemSelected(BlockArchiveItem item)
	{
		return item != null && this.TurretHasBlock(item.Block.name) && ArchiveController.SharedController.IsItemUnlocked(item);
	}
	private bool TurretHasBlock(string blockName)
	{
		return this.Turret != null && this.Turret.HasBlockNamed(blockName);
	}
	private void BeginListeningToBuilderEvents()
	{
		Builder builder;
		// The builder is found through the current turret. With no gameplay controller,
		// coordinator or builder, nothing is subscribed.
		if ((builder = this.GetBuilder(this.Turret)) == null)
		{
			return;
		}
		builder.BuildingProgressed += this.BuilderBuildingProgressed;
		builder.BuildingFinished += this.BuilderBuildingFinished;
		builder.AutoBuildingFinished += this.BuilderAutoBuildingFinished;
		builder.BuilderReady += this.BuilderIsReady;
		builder.ZoneChanged += this.BuilderZoneChanged;
	}
	public void BuilderBuildingProgressed(Builder builder)
	{
		this.SetupItemTableCells();
	}
	public void BuilderBuildingFinished(Builder builder)
	{
		this.DismissUIRoot();
	}
	public void BuilderIsReady(Builder builder)
	{
		// The panel is shown again only for this turret's builder, and only while building is not
		// yet complete.
		if (builder == null || builder != this.GetBuilder(this.Turret) || this.UIRoot == null || builder.BuilderCompleted)
		{
			return;
		}
		this.UIRoot.ShowOrHideUI(true);
	}
	public void BuilderAutoBuildingFinished(Builder builder)
	{
		// Setting the index to the block count places it past the last slot. ShouldRemoveBlock
		// then finds no block to remove on later selections.
		this.ActualBuilderIndex = this.Turret.SortedBlocks.Count;
	}
	private void DismissUIRoot()
	{
		if (this.UIRoot == null)
		{
			return;
		}
		this.UIRoot.Dismiss();
	}
	private void BuilderZoneChanged(Builder builder)
	{
		// Ability icons are updated only for this turret's builder, and only when the container
		// exists.
		if (builder == null || builder != this.GetBuilder(this.Turret) || this.UIRoot == null || this.UIRoot.AbilityIconsContainer == null)
		{
			return;
		}
		this.UIRoot.AbilityIconsContainer.Turret = this.Turret;
	}	
	private void EndListeningToBuilderEvents()
	{
		Builder builder;
		if ((builder = this.GetBuilder(this.Turret)) == null)
		{
			return;
		}
		builder.BuildingProgressed -= this.BuilderBuildingProgressed;
		builder.BuildingFinished -= this.BuilderBuildingFinished;
		builder.AutoBuildingFinished -= this.BuilderAutoBuildingFinished;
		builder.BuilderReady -= this.BuilderIsReady;
		builder.ZoneChanged -= this.BuilderZoneChanged;
	}
	private void BeginListeningToStoreEvents()
	{
		StoreController store = StoreController.SharedController;
		// Store listeners are added each time a purchase starts. StorePurchaseCompleted removes
		// them once a result is accepted.
		store.PurchaseCompleted += this.StorePurchaseCompleted;
		store.ErrorRaised += this.PurchaseErrorWasRaised;
	}
	private void StorePurchaseCompleted(StoreController storeController, StoreItemConfig item, StoreController.ValidationResult validationResult)
	{
		// An Invalid result returns here, leaving the wait overlay and the store listeners in
		// place.
		if (storeController == null || item == null || validationResult == StoreController.ValidationResult.Invalid)
		{
			return;
		}
		this.EndListeningToStoreEvents();
		ArchiveController archiveController = ArchiveController.SharedController;
		foreach (string unlockItemName in item.UnlockedCollectionItemIdentifiers)
		{
			BlockArchiveItem archiveItem = archiveController.GetBlockItem(unlockItemName);
			archiveController.UnlockItem(archiveItem, true);
		}
		this.DismissPurchaseWaitRoot(this.purchaseWaitUIRoot);
	}
	private void DismissPurchaseWaitRoot(GameObject purchaseWaitUIRoot)
	{
		// The wait overlay is a plain GameObject, so it is destroyed directly; it has no popup
		// events to remove.
		if (purchaseWaitUIRoot == null || purchaseWaitUIRoot != this.purchaseWaitUIRoot)
		{
			return;
		}
		Destroy(purchaseWaitUIRoot);
		this.purchaseWaitUIRoot = null;
	}
	private void PurchaseErrorWasRaised(StoreController controller, string error)
	{
		if (controller == null)
		{
			return;
		}
		this.DismissPurchaseWaitRoot(this.purchaseWaitUIRoot);
		// The error popup shows the error text from the store. The wait overlay has already been
		// removed above.
		this.purchaseErrorUIRoot = Instantiate(this.PurchaseErrorUIPrefab);
		this.purchaseErrorUIRoot.SetupErrorUI(error);
		this.BeginListeningToPurchaseErrorUIEvents(this.purchaseErrorUIRoot);
	}
	private void BeginListeningToPurchaseErrorUIEvents(PurchaseErrorUIRoot purchaseErrorUIRoot)
	{
		if (purchaseErrorUIRoot == null)
		{
			return;
		}
		purchaseErrorUIRoot.CloseButtonPressed += this.PurchaseErrorUICloseButtonPressed;	
		purchaseErrorUIRoot.OkButtonPressed += this.PurchaseErrorUIOkButtonWasPressed;
	}
	private void PurchaseErrorUICloseButtonPressed(PurchaseErrorUIRoot purchaseErrorUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		this.DismissPurchaseErrorRoot(purchaseErrorUIRoot);
	}
	private void DismissPurchaseErrorRoot(PurchaseErrorUIRoot purchaseErrorUIRoot)
	{
		if (purchaseErrorUIRoot == null || purchaseErrorUIRoot != this.purchaseErrorUIRoot)
		{
			return;
		}
		this.EndListeningToPurchaseErrorUIEvents(purchaseErrorUIRoot);
		Destroy(purchaseErrorUIRoot.gameObject);
		this.purchaseErrorUIRoot = null;
	}
	private void EndListeningToPurchaseErrorUIEvents(PurchaseErrorUIRoot purchaseErrorUIRoot)
	{
		if (purchaseErrorUIRoot == null)
		{
			return;
		}
		purchaseErrorUIRoot.CloseButtonPressed -= this.PurchaseErrorUICloseButtonPressed;	
		purchaseErrorUIRoot.OkButtonPressed -= this.PurchaseErrorUIOkButtonWasPressed;
	}
	private void PurchaseErrorUIOkButtonWasPressed(PurchaseErrorUIRoot purchaseErrorUIRoot, PurchaseErrorUIController controller)
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		this.DismissPurchaseErrorRoot(purchaseErrorUIRoot);
	} 
	private void EndListeningToStoreEvents()
	{
		// If no shared store controller exists, removing the listeners is skipped, so nothing
		// touches SharedController.
		if (!StoreController.IsSharedControllerCreated)
		{
			return;
		}
		StoreController store = StoreController.SharedController;
		store.PurchaseCompleted -= this.StorePurchaseCompleted;
		store.ErrorRaised -= this.PurchaseErrorWasRaised;
	}
}
