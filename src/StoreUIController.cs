/*
 * Controls the store menu. It listens to StoreUIRoot for category changes, item selection and
 * restore. From there it opens a chain of popup prefabs: the item detail, a wait overlay while a
 * purchase or restore runs, then a completed or error popup. Each popup instance is kept in a
 * field, and its Dismiss method destroys it only if the instance passed in matches that field,
 * unhooking its events first. Store listeners are attached just before Purchase or
 * RestorePurchases is called, and removed whenever the wait overlay is dismissed. Valid purchases
 * and restores unlock every archive item listed in the item's config.
 */
using System;

public class StoreUIController : MenuViewController<StoreUIRoot>
{
	[UnityEngine.SerializeField]
	private TabBarUIController tabBarController;

	[UnityEngine.SerializeField]
	private StoreDetailUIRoot detailUIPrefab;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject purchasewaitUIPrefab;

	[UnityEngine.SerializeField]
	private PurchaseCompletedUIRoot purchaseCompletedUIPrefab;

	[UnityEngine.SerializeField]
	private PurchaseErrorUIRoot purchaseErrorUIPrefab;

	/// <summary>
	/// At most one tracked instance per popup. Instantiating again overwrites the field, so only
	/// the newest one can be dismissed.
	/// </summary>
	private StoreDetailUIRoot detailUIRoot;
	private UnityEngine.GameObject purchaseWaitUIRoot;
	private PurchaseCompletedUIRoot purchaseCompletedUIRoot;
	private PurchaseErrorUIRoot purchaseErrorUIRoot;

	public TabBarUIController TabBarController
	{
		get
		{
			return this.tabBarController;
		}
	}

	public StoreDetailUIRoot DetailUIPrefab
	{
		get
		{
			return this.detailUIPrefab;
		}
	}
	
	public UnityEngine.GameObject PurchaseWaitUIPrefab
	{
		get
		{
			return this.purchasewaitUIPrefab;
		}
	}
	
	public PurchaseCompletedUIRoot PurchaseCompletedUIPrefab
	{
		get
		{
			return this.purchaseCompletedUIPrefab;
		}
	}
	
	public PurchaseErrorUIRoot PurchaseErrorUIPrefab
	{
		get
		{
			return this.purchaseErrorUIPrefab;
		}
	}
	
	protected override void BeginListeningToUIEvents()
	{
		base.BeginListeningToUIEvents();
		// The subclass wiring runs after the base wiring.
		this.HandleBeginListeningToUIEvents();
	}

	protected override void ReloadTableData()
	{
		// A reload keeps the current category and rebuilds only that page.
		this.SelectCategoryItems( this.UIRoot.PageSelected );
	}
	
	private void HandleBeginListeningToUIEvents()
	{
		if( this.UIRoot == null )
		{
			return;
		}
		this.UIRoot.DropDownSelectionChanged += UIControllerUIDropDownMenuChanged;
		this.UIRoot.ElementSelected += ElementWasSelected;

		this.UIRoot.RestorePressed += RestoreWasPressed;

		this.UIRoot.SetupDropDownMenu();
	}

	public void SelectCategoryItems( int index )
	{
		// The index is set first, so the page reload and the drop-down sync both use the new
		// category.
		this.UIRoot.PageSelected = index;
		this.UIRoot.Pages[index].ReloadItems();
		this.UIRoot.SetDropDownCategory();
	}
	
	private void UIControllerUIDropDownMenuChanged( DropDownUIRoot controller, int index )
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		this.SelectCategoryItems( index );
	}

	private void ElementWasSelected( StoreUIRoot root, StoreItemConfig element )
	{
		MusicController.SharedController.PlayMenuSelectSFX();

		// The new instance becomes the one that DimissDetailRoot will accept.
		this.detailUIRoot = UnityEngine.Object.Instantiate(this.DetailUIPrefab) as StoreDetailUIRoot;
		this.detailUIRoot.SetupUI(element);

		this.BeginListeningToDetailUIEvents(this.detailUIRoot);
	}

	private void BeginListeningToDetailUIEvents( StoreDetailUIRoot detailUIRoot )
	{
		if( detailUIRoot == null )
		{
			return;
		}
		detailUIRoot.CloseButtonPressed += DetailUICloseButtonPressed;
		detailUIRoot.BuyButtonPressed += DetailUIBuyButtonPressed;
	}

	public void DetailUICloseButtonPressed( StoreDetailUIRoot detailUIRoot )
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		
		this.DimissDetailRoot( detailUIRoot );
	}

	public void DetailUIBuyButtonPressed( StoreDetailUIRoot detailUIRoot )
	{
		if( detailUIRoot == null )
		{
			return;
		}

		MusicController.SharedController.PlayMenuSelectSFX();

		this.purchaseWaitUIRoot = UnityEngine.Object.Instantiate( this.PurchaseWaitUIPrefab ) as UnityEngine.GameObject;
		// Listeners are attached before Purchase, so a completion or error raised during that call
		// is not missed.
		this.BeginListeningToStoreEvents();
		StoreController.SharedController.Purchase( detailUIRoot.Element );

		// The detail panel closes right after the purchase starts. The store already holds the
		// item by then.
		this.DimissDetailRoot( detailUIRoot );
	}

	private void BeginListeningToStoreEvents()
	{
		StoreController storeController = StoreController.SharedController;
		storeController.PurchaseCompleted += StorePurchaseCompleted;
		storeController.ErrorRaised += PurchaseErrorWasRaised;
	}

	private void StorePurchaseCompleted(StoreController storeController, StoreItemConfig item, StoreController.ValidationResult validationResult)
	{
		if( storeController == null || item == null )
		{
			return;
		}
		// An invalid validation result unlocks nothing; the wait dialog closes and the store
		// listeners end with it.
		if( validationResult == StoreController.ValidationResult.Invalid )
		{
			this.DismissPurchaseWaitRoot( this.purchaseWaitUIRoot );
			return;
		}

		// A valid result ends listening before unlocking, so later store events do not reach this
		// handler.
		this.EndListeningToStoreEvents();
		
		ArchiveController archiveController = ArchiveController.SharedController;
		// Every identifier in the item is unlocked, matching the check StoreDetailUIRoot uses to
		// mark the item unlocked.
		foreach( string id in item.UnlockedCollectionItemIdentifiers )
		{
			BlockArchiveItem blockItem = archiveController.GetBlockItem( id );
			archiveController.UnlockItem(blockItem, true);
		}

		// Removes the overlay. The listeners it detaches again are already gone, and removing them
		// twice is harmless.
		this.DismissPurchaseWaitRoot( this.purchaseWaitUIRoot );
		
		// The completed popup replaces the wait overlay. Closing it, or pressing Archive, destroys
		// it.
		this.purchaseCompletedUIRoot = UnityEngine.Object.Instantiate( this.PurchaseCompletedUIPrefab ) as PurchaseCompletedUIRoot;
		this.BeginListeningToPurchaseCompletedUIEvents( this.purchaseCompletedUIRoot );
	}
	
	private void EndListeningToStoreEvents()
	{
		// Store events are detached only if the shared controller has been created.
		// EndListeningToRestoreEvents does not make this check.
		if( !StoreController.IsSharedControllerCreated )
		{
			return;
		}
		StoreController storeController = StoreController.SharedController;
		storeController.PurchaseCompleted -= StorePurchaseCompleted;
		storeController.ErrorRaised -= PurchaseErrorWasRaised;
	}

	private void DimissDetailRoot( StoreDetailUIRoot detailUIRoot )
	{
		// A stale, foreign or already-destroyed instance is ignored. After the first dismissal the
		// field is null, so repeat calls return here.
		if( detailUIRoot == null || detailUIRoot != this.detailUIRoot )
		{
			return;
		}
		
		MusicController.SharedController.PlayMenuCancelSFX();
		this.EndListeningToDetailUIEvents(detailUIRoot);
		// Handlers are removed before Destroy, so the destroyed panel keeps no links back to this
		// controller.
		UnityEngine.Object.Destroy( detailUIRoot.gameObject );
		this.detailUIRoot = null;
	}

	private void EndListeningToDetailUIEvents( StoreDetailUIRoot detailUIRoot )
	{
		if( detailUIRoot == null )
		{
			return;
		}
		detailUIRoot.CloseButtonPressed -= DetailUICloseButtonPressed;
		detailUIRoot.BuyButtonPressed -= DetailUIBuyButtonPressed;
	}
	
	protected override void EndListeningToUIEvents()
	{
		base.EndListeningToUIEvents();
		this.HandleEndListeningToUIEvents();
	}
	
	private void HandleEndListeningToUIEvents()
	{
		if( this.UIRoot == null )
		{
			return;
		}

		this.UIRoot.DropDownSelectionChanged -= UIControllerUIDropDownMenuChanged;
		this.UIRoot.ElementSelected -= ElementWasSelected;

		this.UIRoot.RestorePressed -= RestoreWasPressed;
	}
	
	public override void OpenViewWithDetailById( string id )
	{
		base.OpenViewWithDetailById( id );
		// A null element means no store item matches the archive id, so only the base view opens.
		StoreItemConfig element = StoreController.SharedController.GetItemFromArchiveId( id );
		if( element == null )
		{
			return;
		}
		this.ElementWasSelected( this.UIRoot, element );
	}

	private void RestoreWasPressed( StoreUIRoot root )
	{
		MusicController.SharedController.PlayMenuSelectSFX();

		// The restore flow mirrors the purchase flow: wait overlay, then listeners, then the
		// request.
		this.purchaseWaitUIRoot = UnityEngine.Object.Instantiate( this.PurchaseWaitUIPrefab ) as UnityEngine.GameObject;
		this.BeginListeningToRestoreEvents();
		StoreController.SharedController.RestorePurchases();
	}

	/// <summary>
	/// Handles RestoreProcessCompleted for the whole restore. Individual items are unlocked
	/// earlier, one by one, in ItemWasRestored.
	/// </summary>
	private void PurchaseWasCompleted(StoreController controller)
	{
		if( controller == null )
		{
			return;
		}

		this.DismissPurchaseWaitRoot( this.purchaseWaitUIRoot );
		
		this.purchaseCompletedUIRoot = UnityEngine.Object.Instantiate( this.PurchaseCompletedUIPrefab ) as PurchaseCompletedUIRoot;
		this.BeginListeningToPurchaseCompletedUIEvents( this.purchaseCompletedUIRoot );
	}
	
	private void PurchaseErrorWasRaised(StoreController controller, string error)
	{
		if( controller == null )
		{
			return;
		}

		// Either flow's error closes the overlay first. That also detaches both sets of store
		// listeners before the error popup appears.
		this.DismissPurchaseWaitRoot( this.purchaseWaitUIRoot );
	
		this.purchaseErrorUIRoot = UnityEngine.Object.Instantiate( this.PurchaseErrorUIPrefab ) as PurchaseErrorUIRoot;
		this.purchaseErrorUIRoot.SetupErrorUI( error );
		this.BeginListeningToPurchaseErrorUIEvents( this.purchaseErrorUIRoot );
	}

	private void ItemWasRestored(StoreController storeController, StoreItemConfig item, StoreController.ValidationResult validationResult)
	{
		// An invalid or empty restore result is skipped without closing anything. The overlay
		// stays up until the process completes or raises an error.
		if( storeController == null || item == null || validationResult == StoreController.ValidationResult.Invalid )
		{
			return;
		}

		ArchiveController archiveController = ArchiveController.SharedController;
		foreach( string id in item.UnlockedCollectionItemIdentifiers )
		{
			BlockArchiveItem blockItem = archiveController.GetBlockItem( id );
			ArchiveController.SharedController.UnlockItem(blockItem, true);
		}
	}
	
	private void BeginListeningToRestoreEvents()
	{
		StoreController.SharedController.RestoreProcessCompleted += PurchaseWasCompleted;
		StoreController.SharedController.RestoreCompleted += ItemWasRestored;
		StoreController.SharedController.ErrorRaised += PurchaseErrorWasRaised;
	}
	
	private void BeginListeningToPurchaseCompletedUIEvents( PurchaseCompletedUIRoot purchaseCompletedUIRoot )
	{
		if( purchaseCompletedUIRoot == null )
		{
			return;
		}
		purchaseCompletedUIRoot.CloseButtonPressed += PurchaseCompletedUICloseButtonPressed;
		purchaseCompletedUIRoot.ArchiveButtonPressed += PurchaseCompletedUIArchiveButtonWasPressed;
	}
	
	private void BeginListeningToPurchaseErrorUIEvents( PurchaseErrorUIRoot purchaseErrorUIRoot )
	{
		if( purchaseErrorUIRoot == null )
		{
			return;
		}
		purchaseErrorUIRoot.CloseButtonPressed += PurchaseErrorUICloseButtonPressed;
		purchaseErrorUIRoot.OkButtonPressed += PurchaseErrorUIOkButtonWasPressed;
	}
	
	private void DismissPurchaseWaitRoot( UnityEngine.GameObject purchaseWaitUIRoot )
	{
		if( purchaseWaitUIRoot == null || purchaseWaitUIRoot != this.purchaseWaitUIRoot )
		{
			return;
		}

		// Every dismissal of the wait dialog also drops the restore and purchase listeners, for
		// both purchase and restore flows.
		this.EndListeningToRestoreEvents();
		this.EndListeningToStoreEvents();
		
		UnityEngine.Object.Destroy( purchaseWaitUIRoot );
		this.purchaseWaitUIRoot = null;
	}

	private void DismissPurchaseCompletedRoot( PurchaseCompletedUIRoot purchaseCompletedUIRoot )
	{
		if( purchaseCompletedUIRoot == null || purchaseCompletedUIRoot != this.purchaseCompletedUIRoot )
		{
			return;
		}
		
		// The popup's handlers are removed before it is destroyed, and the field is then cleared
		// so later calls return early.
		this.EndListeningToPurchaseCompletedUIEvents( purchaseCompletedUIRoot );
		UnityEngine.Object.Destroy( purchaseCompletedUIRoot.gameObject );
		this.purchaseCompletedUIRoot = null;
	}

	private void DismissPurchaseErrorRoot( PurchaseErrorUIRoot purchaseErrorUIRoot )
	{
		if( purchaseErrorUIRoot == null || purchaseErrorUIRoot != this.purchaseErrorUIRoot )
		{
			return;
		}
		
		this.EndListeningToPurchaseErrorUIEvents( purchaseErrorUIRoot );
		UnityEngine.Object.Destroy( purchaseErrorUIRoot.gameObject );
		this.purchaseErrorUIRoot = null;
	}

	private void EndListeningToRestoreEvents()
	{
		StoreController.SharedController.RestoreProcessCompleted -= PurchaseWasCompleted;
		StoreController.SharedController.RestoreCompleted -= ItemWasRestored;
		StoreController.SharedController.ErrorRaised -= PurchaseErrorWasRaised;
	}
	
	private void EndListeningToPurchaseCompletedUIEvents( PurchaseCompletedUIRoot purchaseCompletedUIRoot )
	{
		if( purchaseCompletedUIRoot == null )
		{
			return;
		}
		purchaseCompletedUIRoot.CloseButtonPressed -= PurchaseCompletedUICloseButtonPressed;
		purchaseCompletedUIRoot.ArchiveButtonPressed -= PurchaseCompletedUIArchiveButtonWasPressed;
	}
	
	private void EndListeningToPurchaseErrorUIEvents( PurchaseErrorUIRoot purchaseErrorUIRoot )
	{
		if( purchaseErrorUIRoot == null )
		{
			return;
		}
		purchaseErrorUIRoot.CloseButtonPressed -= PurchaseErrorUICloseButtonPressed;
		purchaseErrorUIRoot.OkButtonPressed -= PurchaseErrorUIOkButtonWasPressed;
	}
	
	private void PurchaseCompletedUICloseButtonPressed( PurchaseCompletedUIRoot purchaseCompletedUIRoot )
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		this.DismissPurchaseCompletedRoot( purchaseCompletedUIRoot );
	}

	private void PurchaseCompletedUIArchiveButtonWasPressed( PurchaseCompletedUIRoot purchaseCompletedUIRoot, PurchaseCompletedUIController controller )
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		this.DismissPurchaseCompletedRoot( purchaseCompletedUIRoot );

		// After the popup closes, the tab bar switches to the Collection view.
		this.TabBarController.CurrentView = MenuViewSet.Collection;
	}
	
	private void PurchaseErrorUICloseButtonPressed( PurchaseErrorUIRoot purchaseErrorUIRoot )
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		this.DismissPurchaseErrorRoot( purchaseErrorUIRoot );
	}
	
	private void PurchaseErrorUIOkButtonWasPressed( PurchaseErrorUIRoot purchaseErrorUIRoot, PurchaseErrorUIController controller )
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		// The Ok button and the close button both just dismiss the error popup.
		this.DismissPurchaseErrorRoot( purchaseErrorUIRoot );
	}
}
