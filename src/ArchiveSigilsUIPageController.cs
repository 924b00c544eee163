using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Archive sigils UI page controller.
/// Controls the behaviours present in the sigils UI page.
/// </summary>
public class ArchiveSigilsUIPageController : UIArchivePageController
{
	[SerializeField]
	private SigilConfirmationDetailUIRoot confirmationDetailPrefab;

	/// <summary>
	/// The confirmation detail prefab.
	/// </summary>
	public SigilConfirmationDetailUIRoot ConfirmationDetailPrefab
	{
		get { return confirmationDetailPrefab; }
	}

	[SerializeField]
	private SigilNegationDetailUIRoot negationDetailPrefab;

	/// <summary>
	/// The negation detail prefab.
	/// </summary>
	public SigilNegationDetailUIRoot NegationDetailPrefab
	{
		get { return negationDetailPrefab; }
	}

	private SigilConfirmationDetailUIRoot confirmationDetailUIRoot;
	
	private SigilNegationDetailUIRoot negationDetailUIRoot;

	[SerializeField]
	private UITable inscribedSigilsTable;

	/// <summary>
	/// The inscribed sigils table.
	/// </summary>
	public UITable InscribedSigilsTable
	{
		get { return inscribedSigilsTable; }
	}

	[SerializeField]
	private UITable collectionSigilsTable;

	/// <summary>
	/// The collection sigils table.
	/// </summary>
	public UITable CollectionSigilsTable
	{
		get { return collectionSigilsTable; }
	}

	[SerializeField]
	private UILabel valorLabel;

	/// <summary>
	/// The valor label.
	/// </summary>
	public UILabel ValorLabel
	{
		get { return valorLabel; }
	}

	[SerializeField]
	private UILabel startingLabel;

	/// <summary>
	/// The starting label.
	/// </summary>
	public UILabel StartingLabel
	{
		get { return startingLabel; }
	}

	[SerializeField]
	private GameObject detailArea;

	/// <summary>
	/// The detail area game object.
	/// </summary>
	public GameObject DetailArea
	{
		get { return detailArea; }
	}

	[SerializeField]
	private UILabel sigilNameLabel;

	/// <summary>
	/// The sigil name label.
	/// </summary>
	public UILabel SigilNameLabel
	{
		get { return sigilNameLabel; }
	}

	[SerializeField]
	private UILabel sigilDescriptionLabel;

	/// <summary>
	/// The sigil description label.
	/// </summary>
	public UILabel SigilDescriptionLabel
	{
		get { return sigilDescriptionLabel; }
	}

	[SerializeField]
	private UILabel valorCostLabel;

	/// <summary>
	/// The valor cost label.
	/// </summary>
	public UILabel ValorCostLabel
	{
		get { return valorCostLabel; }
	}

	[SerializeField]
	private Collider collectionAreaCollider;

	/// <summary>
	/// The collection area collider.
	/// </summary>
	public Collider CollectionAreaCollider
	{
		get { return collectionAreaCollider; }
	}

	[SerializeField]
	private CloneDragAndDropController inscribedSigilController;

	[SerializeField]
	private CloneDragAndDropController collectionSigilController;

	private bool detailOpened;

	/// <summary>
	/// Occurs when sigil is selected.
	/// </summary>
	public event System.Action<ArchiveSigilsUIPageController, SigilArchiveItem> SigilSelected;

	/// <summary>
	/// Occurs when sigil is bought.
	/// </summary>
	public event System.Action<ArchiveSigilsUIPageController, SigilArchiveItem> SigilBought;


	/// <summary>
	/// Gets boolean indicating if detail displayed is opened.
	/// </summary>
	/// <value><c>true</c> if detail opened; otherwise, <c>false</c>.</value>
	public bool DetailOpened
	{
		get { return detailOpened; }
		set { detailOpened = value; }
	}

	/// <summary>
	/// Reloads the collection data.
	/// </summary>
	public void ReloadCollectionData()
	{
		// The reloading flag drops a call that arrives while a reload is still running, so one
		// pass updates the labels at a time.
		if (CollectionSigilsTable == null || collectionIsReloading)
		{
			return;
		}

		collectionIsReloading = true;

		RefreshValorLabel();

		List<Transform> matchTransforms = new List<Transform>();
		// Collection slots are matched to sigils by position, so the table must have at least as
		// many children as SigilsCollectionList has entries, in the same order.
		for (int childIndex = 0; childIndex < CollectionSigilsTable.transform.childCount; childIndex++)
		{
			matchTransforms.Add(CollectionSigilsTable.transform.GetChild(childIndex));
		}

		foreach (Sigil collectionSigil in ArchiveController.SharedController.SigilCollection.SigilsCollectionList)
		{
			// This can go below zero when more copies are inscribed than the archive entry counts;
			// the label then reads "x-1" and is hidden.
			int availableSigils = CalculateAvailableSigils(collectionSigil);

			int availableSigilIndex = ArchiveController.SharedController.SigilCollection.SigilsCollectionList.IndexOf(collectionSigil);

			CollectionSigilUIComponent collectionSigilComponent = matchTransforms[availableSigilIndex].GetComponentInChildren<CollectionSigilUIComponent>();
			if (collectionSigilComponent != null)
			{
				collectionSigilComponent.HowManyLabel.text = "x" + availableSigils;
				// The count label is hidden at zero, so a sigil with no free copies shows only its
				// icon.
				collectionSigilComponent.HowManyLabel.gameObject.SetActive(availableSigils > 0);
			}
		}

		collectionIsReloading = false;
	}

	/// <summary>
	/// Reinitializes sigil buttons based on archive data.
	/// </summary>
	private void PopulateCollectionSigils()
	{
		// The prefabs are added only once per page lifetime; a second call would stack duplicate
		// children on every slot.
		if (collectionLoaded)
		{
			return;
		}

		if (componentSigil == null)
		{
			componentSigil = new Dictionary<SigilUIComponent, Sigil>();
		}

		// Obtain all the slot transforms which are used for displaying sigils in the archive
		List<Transform> matchTransforms = new List<Transform>();
		for (int childIndex = 0; childIndex < CollectionSigilsTable.transform.childCount; childIndex++)
		{
			matchTransforms.Add(CollectionSigilsTable.transform.GetChild(childIndex));
		}

		// Iterate every collection sigil and store its corresponding component sigil.
		foreach (Sigil collectionSigil in ArchiveController.SharedController.SigilCollection.SigilsCollectionList)
		{
			SigilConfig collectionConfig = CollectionSigilsConfigs.SharedConfig.GetConfig(collectionSigil);

			// Create each sigil prefab.
			CollectionSigilUIComponent collectionComponent = collectionConfig.ElementComponent as CollectionSigilUIComponent;

			int collectionSigilIndex = ArchiveController.SharedController.SigilCollection.SigilsCollectionList.IndexOf(collectionSigil);

			// Each collection prefab is parented under the slot with the same index as its sigil
			// in SigilsCollectionList.
			GameObject uiComponentGameObject = NGUITools.AddChild(matchTransforms[collectionSigilIndex].gameObject, collectionComponent.gameObject);

			// Store the corresponding component.
			CollectionSigilUIComponent collectionSigilComponent = uiComponentGameObject.GetComponent<CollectionSigilUIComponent>();
			if (collectionSigilComponent != null)
			{
				// Store the corresponding component.
				componentSigil[collectionSigilComponent] = collectionSigil;
			}
		}

		collectionLoaded = true;
	}

	/// <summary>
	/// Free copies are the owned count in the archive entry minus the number of slots already
	/// holding this sigil. For example, 3 owned and 2 inscribed leaves 1.
	/// </summary>
	private int CalculateAvailableSigils(Sigil collectionSigil)
	{
		int sigilInscribeCount = 0;
		// Calculate the corresponding count for the inscribed sigils.
		foreach (Sigil inscribedSigil in ArchiveController.SharedController.Archive.SigilSession.InscribedSigils)
		{
			if (collectionSigil.Equals(inscribedSigil))
			{
				sigilInscribeCount++;
			}
		}

		int sigilCollectionCount = 0;
		// Calculate the corresponding count on the archive.
		
		foreach (SigilArchiveItem item in ArchiveController.SharedController.SigilArchiveItems)
		{
			// If several archive items share this sigil, the last match wins because the count is
			// overwritten, not summed.
			if (item.Sigil.Equals(collectionSigil))
			{
				SigilArchiveEntry entry = ArchiveController.SharedController.Archive.SigilSession.GetSigilEntry(item);

				sigilCollectionCount = entry.Count;
			}
		}

		return sigilCollectionCount - sigilInscribeCount;
	}

	/// <summary>
	/// Reloads the inscribed sigils data.
	/// </summary>
	public void ReloadInscribedSigilsData()
	{
		if (InscribedSigilsTable == null || inscribedSigilsAreReloading)
		{
			return;
		}

		inscribedSigilsAreReloading = true;

		RefreshValorLabel();

		List<Transform> matchTransforms = new List<Transform>();
		for (int childIndex = 0; childIndex < InscribedSigilsTable.transform.childCount; childIndex++)
		{
			matchTransforms.Add(InscribedSigilsTable.transform.GetChild(childIndex));
		}

		// Populate sigil inscribe slots
		for (int sigilIndex = 0; sigilIndex < ArchiveController.SharedController.Archive.SigilSession.InscribedSigils.Count; sigilIndex++)
		{
			// Drag items and table children are both indexed by slot, so InscribedSigils.Count
			// must not exceed either list.
			InscribedSigilUIComponent inscribedSigilComponent = inscribedSigilController.Items[sigilIndex].GetComponentInChildren<InscribedSigilUIComponent>();
			if (inscribedSigilComponent != null)
			{
				// The old component is taken out of the map before it is destroyed, so no
				// destroyed key stays behind.
				componentSigil.Remove(inscribedSigilComponent);
				NGUITools.Destroy(inscribedSigilComponent.gameObject);
			}

			// A null entry marks an empty slot. It keeps the white standard colour set when that
			// slot was cleared.
			if (ArchiveController.SharedController.Archive.SigilSession.InscribedSigils[sigilIndex] != null)
			{
				Sigil currentSigil = ArchiveController.SharedController.Archive.SigilSession.InscribedSigils[sigilIndex];

				SigilConfig inscribedSigilConfig = InscribedSigilsConfigs.SharedConfig.GetConfig(currentSigil);

				// Create each sigil prefab.
				InscribedSigilUIComponent inscribedComponent = inscribedSigilConfig.ElementComponent as InscribedSigilUIComponent;

				// Store the corresponding component.
				GameObject uiComponentGameObject = NGUITools.AddChild(matchTransforms[sigilIndex].gameObject, inscribedComponent.gameObject);

				// Store the corresponding component.
				InscribedSigilUIComponent addedSigilComponent = uiComponentGameObject.GetComponent<InscribedSigilUIComponent>();
				if (addedSigilComponent != null)
				{
					componentSigil[addedSigilComponent] = ArchiveController.SharedController.Archive.SigilSession.InscribedSigils[sigilIndex];
					// The slot's own sprite, not the added child, carries the standard colour
					// taken from the prefab.
					UISprite standard = matchTransforms[sigilIndex].GetComponent<UISprite>();
					SetStandardColor(standard, inscribedComponent.StandardColor);
				}
			}
		}

		inscribedSigilsAreReloading = false;
	}

	private void SetStandardColor(UISprite standard, Color color)
	{
		if (standard == null)
		{
			return;
		}

		standard.color = color;
		// The sprite must sit on an object that also has a UIButton. The button colours are all
		// set to the same value so hover or press does not revert the tint.
		UIButton button = standard.GetComponent<UIButton>();
		button.defaultColor = color;
		button.hover = color;
		button.pressed = color;
		button.disabledColor = color;
	}

	/// <summary>
	/// Refreshs the valor label.
	/// </summary>
	protected void RefreshValorLabel()
	{
		ValorLabel.text = ArchiveController.SharedController.ValorPoints.ToString();
	}

	/// <summary>
	/// Called when sigils item is pressed to obtain item information.
	/// </summary>
	/// <param name="item">The GameObject for the UIComponent.</param>
	public void OnItemPressed(GameObject item)
	{
		MusicController.SharedController.PlayMenuSelectSFX();

		var uiComponent = item.GetComponentInChildren<SigilUIComponent>();
		OpenDetail(uiComponent);
	}

	/// <summary>
	/// Opens the details.
	/// </summary>
	/// <param name="uiComponent">The sigil UIComponent.</param>
	private void OpenDetail(SigilUIComponent uiComponent)
	{
		if (uiComponent == null)
		{
			return;
		}

		DetailOpened = true;

		// Obtain the fader tween component
		var buttonCollectionFader = startingLabel.GetComponent<TweenAlpha>();

		// Retrieve the currently SigilUIComponent data from the stored components
		Sigil sigil = componentSigil[uiComponent];
		
		// Get the archive item corresponding to the current sigil.
		SigilArchiveItem item = ArchiveController.SharedController.GetSigilItem(sigil);

		// Assign item information to respective labels
		SigilNameLabel.text = Localization.Get(item.Title);
		SigilDescriptionLabel.text = Localization.Get(item.Description);
		ValorCostLabel.text = item.ValorCost.ToString();

		// Display detail area and force fading representation
		StartingLabel.gameObject.SetActive(false);
		DetailArea.SetActive(true);
		// The starting label is hidden before the fade is played forward, so the detail area
		// replaces it without both showing.
		buttonCollectionFader.PlayForward();

		// Notify sigil was selected
		EventUtilities.Notify(SigilSelected, this, item);
	}

	#region Overrides

	/// <summary>
	/// Overridden to continue processing when UIElement begins to be displayed.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();

		inscribedSigilController.DragBegan += InscribedSigilDragBegan;
		collectionSigilController.DragBegan += CollectionSigilDragBegan;

		inscribedSigilController.DragFinished += InscribedSigilDragFinished;
		collectionSigilController.DragFinished += CollectionSigilDragFinished;

		ArchiveController.SharedController.ArchiveInfoUpdated += ArchiveInfoWasUpdated;

		// The 0.1 second delay runs the population after this frame. Populate is not cancelled
		// first because its collectionLoaded flag already makes repeat calls do nothing.
		Invoke("PopulateCollectionSigils", 0.1f);

		// Cancelling before each Invoke means repeated enables or updates in a short span collapse
		// into one reload.
		CancelInvoke("ReloadCollectionData");
		Invoke("ReloadCollectionData", 0.1f);

		CancelInvoke("ReloadInscribedSigilsData");
		Invoke("ReloadInscribedSigilsData", 0.1f);
	}

	/// <summary>
	/// Overridden to continue processing when UIElement stops being displayed.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();

		inscribedSigilController.DragBegan -= InscribedSigilDragBegan;
		collectionSigilController.DragBegan -= CollectionSigilDragBegan;
		inscribedSigilController.DragFinished -= InscribedSigilDragFinished;
		collectionSigilController.DragFinished -= CollectionSigilDragFinished;
		// On shutdown the shared controller may already be gone, so it is checked before
		// unsubscribing rather than touched directly.
		if (ArchiveController.IsSharedControllerCreated)
		{
			ArchiveController.SharedController.ArchiveInfoUpdated -= ArchiveInfoWasUpdated;
		}
	}

	#endregion

	/// <summary>
	/// Raised when archive info is updated.
	/// </summary>
	/// <param name="controller">The archive controller.</param>
	private void ArchiveInfoWasUpdated(ArchiveController controller)
	{
		// Archive updates are debounced in the same way as OnEnable, so a burst of changes
		// triggers one reload of each table.
		CancelInvoke("ReloadCollectionData");
		Invoke("ReloadCollectionData", 0.1f);

		CancelInvoke("ReloadInscribedSigilsData");
		Invoke("ReloadInscribedSigilsData", 0.1f);
	}

	private void InscribedSigilDragBegan(CloneDragAndDropController controller, ClonableDragAndDropItem item)
	{
		// Obtain the corresponding component from the item which will be cloned/dragged over the scene.
		InscribedSigilUIComponent inscribedComponent = item.GetComponentInChildren<InscribedSigilUIComponent>();
		if (inscribedComponent != null)
		{
			UISprite cloneSprite = inscribedSigilController.Clone.GetComponent<UISprite>();
			UISprite itemSprite = inscribedComponent.GetComponentInChildren<UISprite>();
			cloneSprite.spriteName = itemSprite.spriteName;
			// Enable clone
			inscribedSigilController.Clone.gameObject.SetActive(true);
			// Send dragged object over scene
			UICamera.currentTouch.dragged = inscribedSigilController.Clone.gameObject;
		}
	}

	private void CollectionSigilDragBegan(CloneDragAndDropController controller, ClonableDragAndDropItem item)
	{
		// Obtain the corresponding component from the item which will be cloned/dragged over the scene.
		CollectionSigilUIComponent collectionComponent = item.GetComponentInChildren<CollectionSigilUIComponent>();
		if (collectionComponent != null)
		{
			UISprite cloneSprite = collectionSigilController.Clone.GetComponent<UISprite>();
			UISprite itemSprite = collectionComponent.GetComponentInChildren<UISprite>();
			cloneSprite.spriteName = itemSprite.spriteName;
			// Enable clone
			collectionSigilController.Clone.gameObject.SetActive(true);
			// Send dragged object over scene
			UICamera.currentTouch.dragged = collectionSigilController.Clone.gameObject;

			// Open detail info element.
			OpenDetail(collectionComponent);
		}
	}

	/// <summary>
	/// Inscribed the sigil drag finished.
	/// </summary>
	/// <param name="controller">The controller.</param>
	private void InscribedSigilDragFinished(CloneDragAndDropController controller)
	{
		// Obtain the clone collider
		Bounds cloneBounds = inscribedSigilController.Clone.GetComponent<Collider>().bounds;
		// The first slot whose bounds overlap the clone wins, so with overlapping slots the order
		// of Items decides the target.
		foreach (ClonableDragAndDropItem item in inscribedSigilController.Items)
		{
			// Obtain the collider for each item until one intersects the clone collider
			Bounds itemBounds = item.GetComponent<Collider>().bounds;
			if (cloneBounds.Intersects(itemBounds))
			{
				MusicController.SharedController.PlayMenuSelectSFX();

				// Prevent interchanging with itself
				if (inscribedSigilController.Cloned.Equals(item))
				{
					return;
				}

				// Swap sigils
				int firstSigilSlotIndex = inscribedSigilController.Items.IndexOf(inscribedSigilController.Cloned);
				int secondSigilSlotIndex = inscribedSigilController.Items.IndexOf(item);

				// If the target slot is empty, the standard color should be set to white
				if (ArchiveController.SharedController.Archive.SigilSession.InscribedSigils[secondSigilSlotIndex] == null)
				{
					UISprite cloneSprite = inscribedSigilController.Items[firstSigilSlotIndex].GetComponent<UISprite>();
					SetStandardColor(cloneSprite, UnityEngine.Color.white);
				}

				ArchiveController.SharedController.Archive.SigilSession.SwitchInscribedSigils(firstSigilSlotIndex, secondSigilSlotIndex);

				return;
			}
		}

		// If we are here then the drag ended out of the sigil inscribed slot area
		// we should then check if it was dragged over the collection area bounds
		// to erase the sigil on the corresponding position
		if (cloneBounds.Intersects(collectionAreaCollider.bounds))
		{
			// Erase the sigil from the corresponding slot.
			MusicController.SharedController.PlayMenuSelectSFX();
			InscribedSigilUIComponent component = inscribedSigilController.Cloned.GetComponentInChildren<InscribedSigilUIComponent>();
			if (component != null)
			{
				int firstSigilSlotIndex = inscribedSigilController.Items.IndexOf(inscribedSigilController.Cloned);

				UISprite cloneSprite = component.transform.parent.GetComponent<UISprite>();
				SetStandardColor(cloneSprite, UnityEngine.Color.white);

				// Remove the sigil from the corresponding archive slot.
				ArchiveController.SharedController.Archive.SigilSession.AddInscribedSigil(null, firstSigilSlotIndex);
			}

			return;
		}

		MusicController.SharedController.PlayMenuCancelSFX();
	}

	/// <summary>
	/// Archive collection sigil drag finished.
	/// </summary>
	/// <param name="controller">The controller.</param>
	private void CollectionSigilDragFinished(CloneDragAndDropController controller)
	{
		// Obtain the clone collider
		Bounds cloneBounds = collectionSigilController.Clone.GetComponent<Collider>().bounds;
		// Collection drags are tested against inscribed slots, because a collection sigil can only
		// be dropped into a slot.
		foreach (ClonableDragAndDropItem item in inscribedSigilController.Items)
		{
			// Obtain the collider for each item until one intersects the clone collider
			Bounds itemBounds = item.GetComponent<Collider>().bounds;
			if (cloneBounds.Intersects(itemBounds))
			{
				MusicController.SharedController.PlayMenuSelectSFX();

				CollectionSigilUIComponent component = collectionSigilController.Cloned.GetComponentInChildren<CollectionSigilUIComponent>();
				if (component == null)
				{
					// We don't want to consider this sigil as is not possible to assign it to any of the slots.
					return;
				}
				Sigil selectedSigil = componentSigil[component];
				SigilArchiveItem selectedItem = ArchiveController.SharedController.GetSigilItem(selectedSigil);

				// The target index is stored in a field because a purchase completes later, from
				// the confirmation popup.
				sigilToEquipIndex = inscribedSigilController.Items.IndexOf(item);

				int availableSigils = CalculateAvailableSigils(selectedSigil);
				int currentValor = ArchiveController.SharedController.ValorPoints;
				bool shouldBuy = ShouldShowBuyPopup();

				// The order matters. Buying is offered first, only when no copies are free, valor
				// is enough and the account allows purchases. Then the tutorial lock, then the
				// not-enough-valor popup. Free copies are inscribed only when none of these apply.
				if (availableSigils == 0 && currentValor >= selectedItem.ValorCost && shouldBuy)
				{
					InstantiateConfirmationPopUp (selectedItem);
				}
				else if (ShouldShowTutorialLock())
				{
					InstantiateNegationPopUp (selectedItem);
					negationDetailUIRoot.SetupTutorialLock();	
				}
				else if (availableSigils == 0 && currentValor < selectedItem.ValorCost)
				{
					InstantiateNegationPopUp (selectedItem);
				}
				else if (availableSigils > 0)
				{
					// We are going to add the selected sigil inside the inscribed slots
					SigilSession session = ArchiveController.SharedController.Archive.SigilSession;
					session.AddInscribedSigil(selectedSigil, sigilToEquipIndex);
				}

				return;
			}
		}

		// If we are here cancel, sigil was not dragged over any valid target component.
		MusicController.SharedController.PlayMenuCancelSFX();
	}

	/// <summary>
	/// Purchases are open when the account is Unlocked. During the masteries and sigils tutorial
	/// they open only once any block archive entry has at least one mastery.
	/// </summary>
	private bool ShouldShowBuyPopup ()
	{
		PlayerAccount.AccountLevel currentLevel = PlayerAccountController.SharedController.Account.Level;
		if (currentLevel == PlayerAccount.AccountLevel.Unlocked) {
			return true;	
		} else if (currentLevel == PlayerAccount.AccountLevel.MasteriesAndSigilsTutorial) 
		{
			ArchiveController archiveController = ArchiveController.SharedController;
			foreach (BlockArchiveItem item in archiveController.BlockArchiveItems)
			{
				BlockArchiveEntry entry = archiveController.Archive.GetBlockEntry(item);
				if (entry.Masteries.Count > 0)
				{
					return true;	
				}
			}

			return false;			
		} else 
		{
			return false;
		}

	}
	
	private bool ShouldShowTutorialLock ()
	{
		PlayerAccount.AccountLevel currentLevel = PlayerAccountController.SharedController.Account.Level;
		
		// Only accounts that have reached the sigils tutorial or are unlocked pass; every earlier
		// level is locked.
		if (currentLevel != PlayerAccount.AccountLevel.Unlocked && currentLevel != PlayerAccount.AccountLevel.MasteriesAndSigilsTutorial) {
			return true;	
		}

		return false;
	}
	

	private void InstantiateConfirmationPopUp (SigilArchiveItem item)
	{
		// Only the newest popup is kept in this field. Dismissing an older one is ignored by the
		// identity check.
		confirmationDetailUIRoot = Object.Instantiate(confirmationDetailPrefab) as SigilConfirmationDetailUIRoot;
		confirmationDetailUIRoot.SetupUI(item);

		BeginListeningToConfirmationDetailUIEvents(confirmationDetailUIRoot);
	}

	private void InstantiateNegationPopUp (SigilArchiveItem item)
	{
		negationDetailUIRoot = Object.Instantiate(negationDetailPrefab) as SigilNegationDetailUIRoot;
		negationDetailUIRoot.SetupUI(item);

		BeginListeningToNegationDetailUIEvents(negationDetailUIRoot);
	}
	
	#region Confirmation pop up UI events

	private void BeginListeningToConfirmationDetailUIEvents(SigilConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		if (confirmationDetailUIRoot == null)
		{
			return;
		}

		confirmationDetailUIRoot.CloseButtonPressed += ConfirmationDetailUICloseButtonPressed;
		confirmationDetailUIRoot.ConfirmButtonPressed += ConfirmationDetailUIConfirmButtonPressed;
	}

	private void BeginListeningToNegationDetailUIEvents(SigilNegationDetailUIRoot negationDetailUIRoot)
	{
		if (negationDetailUIRoot == null)
		{
			return;
		}

		negationDetailUIRoot.CloseButtonPressed += NegationDetailUICloseButtonPressed;
	}

	public void ConfirmationDetailUICloseButtonPressed(SigilConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();

		DismissConfirmationDetailRoot(confirmationDetailUIRoot);
	}

	public void NegationDetailUICloseButtonPressed(SigilNegationDetailUIRoot negationDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		
		DismissNegationDetailRoot(negationDetailUIRoot);
	}

	public void ConfirmationDetailUIConfirmButtonPressed(SigilConfirmationDetailUIRoot confirmationDetailUIRoot, SigilConfirmationDetailUIController confirmationDetailController)
	{
		MusicController.SharedController.PlayMenuSelectSFX();

		// Valor is not checked again here; the drop handler only opens this popup when valor
		// covered the cost.
		ArchiveController.SharedController.ValorPoints -= confirmationDetailController.Item.ValorCost;
		
		SigilSession session = ArchiveController.SharedController.Archive.SigilSession;

		// Increase the owned count of the bought archive item.
		SigilArchiveEntry entry = session.GetSigilEntry(confirmationDetailController.Item);
		++entry.Count;
		
		RefreshValorLabel();
		DismissConfirmationDetailRoot(confirmationDetailUIRoot);

		Sigil selectedSigil = confirmationDetailController.Item.Sigil;
		// The popup is dismissed before the bought sigil is inscribed at the slot saved when it
		// was dropped.
		session.AddInscribedSigil(selectedSigil, sigilToEquipIndex);

		EventUtilities.Notify(SigilBought, this, confirmationDetailController.Item);
	}

	private void DismissConfirmationDetailRoot(SigilConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		// A close or confirm from a popup other than the current one is ignored, so a stale event
		// cannot destroy the current popup.
		if (confirmationDetailUIRoot == null || confirmationDetailUIRoot != this.confirmationDetailUIRoot)
		{
			return;
		}
		
		EndListeningToConfirmationDetailUIEvents(confirmationDetailUIRoot);
		Object.Destroy(confirmationDetailUIRoot.gameObject);
		this.confirmationDetailUIRoot = null;
	}

	private void DismissNegationDetailRoot(SigilNegationDetailUIRoot negationDetailUIRoot)
	{
		if (negationDetailUIRoot == null || negationDetailUIRoot != this.negationDetailUIRoot)
		{
			return;
		}
		
		EndListeningToNegationDetailUIEvents(negationDetailUIRoot);
		Object.Destroy(negationDetailUIRoot.gameObject);
		this.negationDetailUIRoot = null;
	}

	private void EndListeningToConfirmationDetailUIEvents(SigilConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		if (confirmationDetailUIRoot == null)
		{
			return;
		}
		
		confirmationDetailUIRoot.CloseButtonPressed -= ConfirmationDetailUICloseButtonPressed;
		confirmationDetailUIRoot.ConfirmButtonPressed -= ConfirmationDetailUIConfirmButtonPressed;
	}

	private void EndListeningToNegationDetailUIEvents(SigilNegationDetailUIRoot negationDetailUIRoot)
	{
		if (negationDetailUIRoot == null)
		{
			return;
		}
		
		negationDetailUIRoot.CloseButtonPressed -= NegationDetailUICloseButtonPressed;
	}

	#endregion

	#region Private members

	private Dictionary<SigilUIComponent, Sigil> componentSigil;

	private bool collectionLoaded;

	private bool collectionIsReloading;

	private bool inscribedSigilsAreReloading;

	/// <summary>
	/// The slot chosen at the last collection drop is used later when a purchase is confirmed.
	/// </summary>
	private int sigilToEquipIndex;

	#endregion
}
