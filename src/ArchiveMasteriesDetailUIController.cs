/*
 * Runs the masteries panel for one archive block. Assigning Item fills the name, images and
 * mastery-level badge, and ReloadTrees builds or refreshes one icon per mastery inside the tree,
 * tier and slot children of the trees container. Pressing a slot opens a mastery popup whose
 * buttons add or remove that mastery on the block's entry. The upgrade button opens a confirmation
 * popup, which raises the level and spends valor, or a negation popup. Each popup sits in one
 * field, is subscribed when created and is unsubscribed and destroyed on dismissal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(TweenAlpha))]
public class ArchiveMasteriesDetailUIController : MonoBehaviour
{	
	[SerializeField]
	UILabel itemName;
	
	[SerializeField]
	UISprite image;
	
	[SerializeField]
	UISprite background;
	
	[SerializeField]
	UISprite blockMasteriesLevel;
	
	[SerializeField]
	UIButton upgradeButton;
	
	[SerializeField]
	UILabel blockMasteriesLevelCost;
	
	[SerializeField]
	UISprite tutorialLock;
	
	[SerializeField]
	ArchiveMasteryDetailUIController masteryDetailPrefab;
	
	[SerializeField]
	MasteryUIComponent masteryComponentPrefab;
	
	[SerializeField]
	GameObject masteriesTreesContainer;
	
	[SerializeField]
	MasteryLevelConfirmationDetailUIRoot confirmationDetailPrefab;
	
	[SerializeField]
	MasteryLevelNegationDetailUIRoot negationDetailPrefab;
	
	public event Action<ArchiveMasteriesDetailUIController> MasteryLevelUpgraded;
	public event Action<ArchiveMasteriesDetailUIController, MasteryArchiveItem> MasteryActivated;
	
	/// <summary>
	/// These hold the open popups, and each dismiss method acts only on the instance stored here.
	/// </summary>
	MasteryLevelConfirmationDetailUIRoot confirmationDetailUIRoot;
	MasteryLevelNegationDetailUIRoot negationDetailUIRoot;
						  
	ArchiveMasteryDetailUIController masteryDetailUIController;
	
	public UILabel ItemName
	{
		get { return itemName; }
	}
	public UISprite Image
	{
		get { return image; }
	}
	
	public UISprite Background
	{
		get { return background; }
	}
	
	public UISprite BlockMasteriesLevel
	{
		get { return blockMasteriesLevel; }
	}
	
	public UIButton UpgradeButton
	{
		get { return upgradeButton; }
	}
	
	public UILabel BlockMasteriesLevelCost
	{
		get { return blockMasteriesLevelCost; }
	}
	
	public UISprite TutorialLock
	{
		get { return tutorialLock; }
	}
	
	public ArchiveMasteryDetailUIController MasteryDetailPrefab
	{
		get { return masteryDetailPrefab; }
	}
	
	public MasteryUIComponent MasteryComponentPrefab
	{
		get { return masteryComponentPrefab; }
	}
	
	public GameObject MasteriesTreesContainer
	{
		get { return masteriesTreesContainer; }
	}
	
	public MasteryLevelConfirmationDetailUIRoot ConfirmationDetailPrefab
	{
		get { return confirmationDetailPrefab; }
	}
	
	public MasteryLevelNegationDetailUIRoot NegationDetailPrefab
	{
		get { return negationDetailPrefab; }
	}
	
	public ArchiveMasteryDetailUIController MasteryDetailUIController
	{
		get { return masteryDetailUIController; }
	}
	
	TweenAlpha fade;
	public TweenAlpha Fade
	{
		get
		{
			return fade != null ? fade : (fade = GetComponent<TweenAlpha>());
		}
	}
	
	BlockArchiveItem item;
	public BlockArchiveItem Item
	{
		get { return item; }
		set
		{
			item = value;
			SetupDetailInfo();
		}
	}
	
	/// <summary>
	/// Maps each icon component that ReloadTrees created to the mastery it shows, so
	/// OnMasteryPressed can resolve a pressed slot. Entries are added only when a component is
	/// first created.
	/// </summary>
	Dictionary<MasteryUIComponent, MasteryArchiveItem> componentMasteryItem;
	
	/// <summary>
	/// Item must be non-null. When IconName is set, the Image must carry a TweenAlpha, because both
	/// are used directly.
	/// </summary>
	public void SetupDetailInfo()
	{
		ItemName.text = Localization.Get(Item.Title);

		if (!String.IsNullOrEmpty(Item.BackgroundIconName))
			{
				Background.spriteName = Item.BackgroundIconName;
			}
		if (!String.IsNullOrEmpty(Item.IconName))
		{
			Image.spriteName = Item.IconName;
			TweenAlpha fade = Image.GetComponent<TweenAlpha>();
			fade.ResetToBeginning();
			fade.PlayForward();
			// Invoked by method name after 0.1 s, so renaming SetupImageDimensions breaks this
			// call silently.
			Invoke("SetupImageDimensions", 0.1f);
		}
		
		SetupMasteriesLevelUI();
		
		Fade.PlayForward();
	}
	
	/// <summary>
	/// Keeps the right anchor and moves the left one so the width follows the atlas aspect ratio. A
	/// 200x100 sprite at height 80 gives aspect 2, so the left anchor sits 160 left of the right
	/// anchor.
	/// </summary>
	void SetupImageDimensions()
	{
		UISpriteData atlasSprite = Image.GetAtlasSprite();
		float aspectRatio = ((float)atlasSprite.width) / atlasSprite.height;
		Image.leftAnchor.absolute = Image.rightAnchor.absolute - (int)(aspectRatio * Image.height);
	}
	
	/// <summary>
	/// MasteryLevels is indexed by level, so a block at level 0 shows element 0's badge. An empty
	/// sprite name leaves the previous badge in place.
	/// </summary>
	public void SetupMasteriesLevelUI()
	{
		BlockArchiveEntry entry = ArchiveController.SharedController.Archive.GetBlockEntry(Item);
		MasteryLevelArchiveItem item = ArchiveController.SharedController.MasteryLevels[entry.MasteryLevel];
		string blockMasteriesLevelSpriteName = item.SpriteName;
		if (!String.IsNullOrEmpty(blockMasteriesLevelSpriteName))
		{
			BlockMasteriesLevel.spriteName = blockMasteriesLevelSpriteName;
		}
		
		// With three levels (indices 0 to 2), a block at level 2 gets index 3, which fails the
		// bound and hides the button. Because of the &&, ShouldShowUpgradeButton and its
		// TutorialLock side effect run only when a next level exists.
		int nextMasteryLevelIndex = (entry.MasteryLevel + 1);
		if (nextMasteryLevelIndex < ArchiveController.SharedController.MasteryLevels.Count && ShouldShowUpgradeButton())
		{
			MasteryLevelArchiveItem nextMasteryLevel = ArchiveController.SharedController.MasteryLevels[nextMasteryLevelIndex];
			int blockMasteriesLevelCostValue = nextMasteryLevel.ValorCost;
			BlockMasteriesLevelCost.text = blockMasteriesLevelCostValue.ToString();
			UpgradeButton.gameObject.SetActive(true);
		}
		else
		{
			UpgradeButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// A fully unlocked account may always upgrade. At the masteries tutorial level, the button
	/// appears only while every block is still at level 0. Any other account level activates the
	/// tutorial lock and hides the button.
	/// </summary>
	bool ShouldShowUpgradeButton()
	{
		PlayerAccount.AccountLevel accountLevel = PlayerAccountController.SharedController.Account.Level;
		if (accountLevel == PlayerAccount.AccountLevel.Unlocked)
		{
			return true;
		}

		if (accountLevel != PlayerAccount.AccountLevel.MasteriesAndSigilsTutorial)
		{
			TutorialLock.gameObject.SetActive(true);
			return false;
		}

		ArchiveController archive = ArchiveController.SharedController;
		foreach (BlockArchiveItem blockItem in archive.BlockArchiveItems)
		{
			BlockArchiveEntry entry = archive.Archive.GetBlockEntry(blockItem);
			if (entry.MasteryLevel > 0)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Does nothing until Item is set. Each list position picks the child at the same index: tree i
	/// is child i of the container, tier j is child j of that tree's UIJFGGrid, and mastery k sits
	/// in child k of the tier. Trees without a grid are skipped.
	/// </summary>
	public void ReloadTrees()
	{
		if (Item != null)
		{
			if (componentMasteryItem == null)
			{
				componentMasteryItem = new Dictionary<MasteryUIComponent, MasteryArchiveItem>();
			}
			foreach (MasteryTree tree in ArchiveController.SharedController.MasteryTrees)
			{
				int treeIndex = ArchiveController.SharedController.MasteryTrees.IndexOf(tree);
				UIJFGGrid treeGrid = MasteriesTreesContainer.transform.GetChild(treeIndex).GetComponentInChildren<UIJFGGrid>();
				if (treeGrid == null)
				{
					continue;
				}
				
				foreach (MasteryTier tier in tree.Tiers)
				{
					int tierIndex = tree.Tiers.IndexOf(tier);
					// The hierarchy must have at least as many tier and slot children as the lists
					// have entries, or GetChild throws.
					Transform tierContainer = treeGrid.transform.GetChild(tierIndex);
					foreach (MasteryArchiveItem masteryItem in tier.MasteryItems)
					{
						int masteryIndex = tier.MasteryItems.IndexOf(masteryItem);
						GameObject uiMasteryComponent = tierContainer.transform.GetChild(masteryIndex).gameObject;
						
						MasteryUIComponent masteryComponent = uiMasteryComponent.GetComponentInChildren<MasteryUIComponent>();
						// An existing icon is reused on later reloads. Only the first reload
						// instantiates the prefab, sets the icon sprite and registers the icon in
						// componentMasteryItem.
						if (masteryComponent == null)
						{
							GameObject masteryContainer = NGUITools.AddChild(uiMasteryComponent, masteryComponentPrefab.gameObject);
							masteryComponent = masteryContainer.GetComponent<MasteryUIComponent>();
							masteryComponent.MasteryImage.spriteName = masteryItem.IconName;
							componentMasteryItem.Add(masteryComponent, masteryItem);
						}
						
						// An owned mastery is opaque with its frame shown. One that CanAddMastery
						// allows is opaque without a frame. Any other is drawn at half alpha.
						BlockArchiveEntry entry = ArchiveController.SharedController.Archive.GetBlockEntry(Item);
						if (entry.Masteries.Contains(masteryItem))
						{
							masteryComponent.MasteryImage.alpha = 1f;
							masteryComponent.Frame.gameObject.SetActive(true);
						}
						else if (entry.CanAddMastery(masteryItem))
						{
							masteryComponent.MasteryImage.alpha = 1f;
							masteryComponent.Frame.gameObject.SetActive(false);
						}
						else
						{
							masteryComponent.MasteryImage.alpha = 0.5f;
							masteryComponent.Frame.gameObject.SetActive(false);
						}
						
						// The slot's button tweens the icon component, and its state colours
						// receive the icon's alpha, so hovering or pressing keeps a dimmed mastery
						// dimmed.
						UIButton uiMasteryButton = uiMasteryComponent.GetComponent<UIButton>();
						uiMasteryButton.tweenTarget = masteryComponent.gameObject;
						if (uiMasteryButton != null)
						{
							SetButtonAlpha(uiMasteryButton, masteryComponent.MasteryImage.alpha);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Writes one alpha into the hover, pressed, disabled and default colours and keeps each
	/// colour's RGB. The default colour is rebuilt and assigned back as a whole.
	/// </summary>
	void SetButtonAlpha(UIButton button, float alpha)
	{
		if (button == null)
		{
			return;
		}
		button.hover.a = alpha;
		button.pressed.a = alpha;
		button.disabledColor.a = alpha;
		Color defaultColor = new Color(button.defaultColor.r, button.defaultColor.g, button.defaultColor.b, alpha);
		button.defaultColor = defaultColor;
	}
	
	/// <summary>
	/// Receives the slot's container and ignores null or icon-less slots. The icon must have been
	/// registered by ReloadTrees, since the dictionary indexer throws for unknown keys. The popup's
	/// add and remove buttons follow CanAddMastery and CanRemoveMastery for the block's entry.
	/// </summary>
	public void OnMasteryPressed(GameObject uiMasteryComponentContainer)
	{
		if (uiMasteryComponentContainer == null)
		{
			return;
		}
		
		MasteryUIComponent masteryComponent = uiMasteryComponentContainer.GetComponentInChildren<MasteryUIComponent>();
		if (masteryComponent == null)
		{
			return;
		}
		
		MusicController.SharedController.PlayMenuSelectSFX();
		
		masteryDetailUIController = Instantiate<ArchiveMasteryDetailUIController>(MasteryDetailPrefab);
		BlockArchiveEntry entry = ArchiveController.SharedController.Archive.GetBlockEntry(Item);
		MasteryArchiveItem masteryItem = componentMasteryItem[masteryComponent];
		masteryDetailUIController.SetupUI(masteryItem, entry.CanAddMastery(masteryItem), entry.CanRemoveMastery(masteryItem));
		BeginListeningToMasteryDetailUIEvent();
	}
	
	void BeginListeningToMasteryDetailUIEvent()
	{
		masteryDetailUIController.ActivationButtonPressed += MasteryConfirmPressed;
		masteryDetailUIController.RemoveButtonPressed += MasteryRemovePressed;
		masteryDetailUIController.CloseButtonPressed += CloseMasteryDetail;
	}
	
	/// <summary>
	/// Adds the mastery to the block's entry, closes the popup, then raises MasteryActivated with
	/// that mastery.
	/// </summary>
	void MasteryConfirmPressed(ArchiveMasteryDetailUIController detailController, MasteryArchiveItem masteryItem)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		
		BlockArchiveEntry entry = ArchiveController.SharedController.Archive.GetBlockEntry(Item);
		entry.AddMastery(masteryItem);
		
		DismissMasteryDetailRoot(detailController);
		
		EventUtilities.Notify(MasteryActivated, this, masteryItem);
	}
	
	/// <summary>
	/// Removes the mastery and closes the popup. No outward event is raised for a removal.
	/// </summary>
	void MasteryRemovePressed(ArchiveMasteryDetailUIController detailController, MasteryArchiveItem masteryItem)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		
		BlockArchiveEntry entry = ArchiveController.SharedController.Archive.GetBlockEntry(Item);
		entry.RemoveMastery(masteryItem);
		
		DismissMasteryDetailRoot(detailController);
	}
	
	void CloseMasteryDetail(ArchiveMasteryDetailUIController detailUIController)
	{
		MusicController.SharedController.PlayMenuCancelSFX();

		DismissMasteryDetailRoot(detailUIController);
	}
	
	/// <summary>
	/// Ignores null and any popup other than the stored one, so an event from an older popup cannot
	/// destroy the current one. Handlers are detached before Destroy, and the field is cleared
	/// afterwards.
	/// </summary>
	protected void DismissMasteryDetailRoot(ArchiveMasteryDetailUIController masteryDetailUIController)
	{
		if (masteryDetailUIController == null || masteryDetailUIController != this.masteryDetailUIController)
		{
			return;
		}
		
		EndListeningToMasteryDetailUIEvents();
		
		Destroy(masteryDetailUIController.gameObject);
		this.masteryDetailUIController = null;
	}
	
	/// <summary>
	/// Reads the stored field, so it must run before the field is cleared.
	/// </summary>
	void EndListeningToMasteryDetailUIEvents()
	{
		masteryDetailUIController.ActivationButtonPressed -= MasteryConfirmPressed;
		masteryDetailUIController.RemoveButtonPressed -= MasteryRemovePressed;
		masteryDetailUIController.CloseButtonPressed -= CloseMasteryDetail;
	}
	
	/// <summary>
	/// Indexes MasteryLevels at level + 1, so it relies on the button being shown only when that
	/// level exists. A cost equal to the player's valor counts as affordable: 50 valor against a
	/// cost of 50 opens the confirmation, while 49 opens the negation popup.
	/// </summary>
	public void OnUpgradeButtonPressed()
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		
		BlockArchiveEntry entry = ArchiveController.SharedController.Archive.GetBlockEntry(Item);
		int nextLevelIndex = entry.MasteryLevel + 1;
		MasteryLevelArchiveItem item = ArchiveController.SharedController.MasteryLevels[nextLevelIndex];
		int blockMasteriesLevelCostValue = item.ValorCost;
		if (blockMasteriesLevelCostValue <= ArchiveController.SharedController.ValorPoints)
		{
			InstantiateConfirmationPopUp();
		}
		else
		{
			InstantiateNegationPopUp();
		}
	}
	
	void InstantiateConfirmationPopUp()
	{
		confirmationDetailUIRoot = Instantiate<MasteryLevelConfirmationDetailUIRoot>(confirmationDetailPrefab);
		confirmationDetailUIRoot.SetupUI(Item);
		BeginListeningToConfirmationDetailUIEvents(confirmationDetailUIRoot);
	}
	
	void InstantiateNegationPopUp()
	{
		negationDetailUIRoot = Instantiate<MasteryLevelNegationDetailUIRoot>(negationDetailPrefab);
		negationDetailUIRoot.SetupUI(Item);
		BeginListeningToNegationDetailUIEvents(negationDetailUIRoot);
	}
	
	void BeginListeningToConfirmationDetailUIEvents(MasteryLevelConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		if (confirmationDetailUIRoot == null)
		{
			return;
		}
		confirmationDetailUIRoot.CloseButtonPressed += ConfirmationDetailUICloseButtonPressed;
		confirmationDetailUIRoot.ConfirmButtonPressed += ConfirmationDetailUIConfirmButtonPressed;
	}
	
	void BeginListeningToNegationDetailUIEvents(MasteryLevelNegationDetailUIRoot negationDetailUIRoot)
	{
		if (negationDetailUIRoot == null)
		{
			return;
		}
		negationDetailUIRoot.CloseButtonPressed += NegationDetailUICloseButtonPressed;
	}
	
	public void ConfirmationDetailUICloseButtonPressed(MasteryLevelConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();

		DismissConfirmationDetailRoot(confirmationDetailUIRoot);
	}
	
	public void NegationDetailUICloseButtonPressed(MasteryLevelNegationDetailUIRoot negationDetailUIRoot)
	{
		MusicController.SharedController.PlayMenuCancelSFX();

		DismissNegationDetailRoot(negationDetailUIRoot);
	}
	
	/// <summary>
	/// Closes the popup before changing any data. The level is raised first, and the cost of the
	/// level just reached is deducted, which is the element OnUpgradeButtonPressed priced: going
	/// from level 1 to 2 deducts MasteryLevels[2].ValorCost. The badge and button are then
	/// refreshed before MasteryLevelUpgraded is raised.
	/// </summary>
	public void ConfirmationDetailUIConfirmButtonPressed(MasteryLevelConfirmationDetailUIRoot confirmationDetailUIRoot, MasteryLevelConfirmationDetailUIController confirmationDetailController)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		
		DismissConfirmationDetailRoot(confirmationDetailUIRoot);
		
		BlockArchiveEntry entry = ArchiveController.SharedController.Archive.GetBlockEntry(Item);
		entry.MasteryLevel ++;
		ArchiveController.SharedController.ValorPoints -= ArchiveController.SharedController.MasteryLevels[entry.MasteryLevel].ValorCost;
		
		SetupMasteriesLevelUI();
		
		EventUtilities.Notify(MasteryLevelUpgraded, this);
	}
	
	/// <summary>
	/// Follows the same rule as DismissMasteryDetailRoot: only the stored confirmation popup is
	/// unsubscribed, destroyed and forgotten.
	/// </summary>
	void DismissConfirmationDetailRoot(MasteryLevelConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		if (confirmationDetailUIRoot == null || confirmationDetailUIRoot != this.confirmationDetailUIRoot)
		{
			return;
		}
		
		EndListeningToConfirmationDetailUIEvents(confirmationDetailUIRoot);
		
		Destroy(confirmationDetailUIRoot.gameObject);
		this.confirmationDetailUIRoot = null;
	}
	
	void DismissNegationDetailRoot(MasteryLevelNegationDetailUIRoot negationDetailUIRoot)
	{
		if (negationDetailUIRoot == null || negationDetailUIRoot != this.negationDetailUIRoot)
		{
			return;
		}
		
		EndListeningToNegationDetailUIEvents(negationDetailUIRoot);
		
		Destroy(negationDetailUIRoot.gameObject);
		this.negationDetailUIRoot = null;
	}
	
	void EndListeningToConfirmationDetailUIEvents(MasteryLevelConfirmationDetailUIRoot confirmationDetailUIRoot)
	{
		if (confirmationDetailUIRoot == null)
		{
			return;
		}
		confirmationDetailUIRoot.CloseButtonPressed -= ConfirmationDetailUICloseButtonPressed;
		confirmationDetailUIRoot.ConfirmButtonPressed -= ConfirmationDetailUIConfirmButtonPressed;
	}
	
	void EndListeningToNegationDetailUIEvents(MasteryLevelNegationDetailUIRoot negationDetailUIRoot)
	{
		if (negationDetailUIRoot == null)
		{
			return;
		}
		negationDetailUIRoot.CloseButtonPressed -= NegationDetailUICloseButtonPressed;
	}
}
