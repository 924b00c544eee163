/*
 * One cell of the block selection table. It shows an archive item's title, icons, mastery level,
 * stat bars, and either a valor unlock button or a store buy button. Assigning Item redraws
 * everything. While enabled, the cell also redraws on every archive update, so costs and unlock
 * state follow the player's valor points. Button handlers raise the four events, which the table
 * re-raises. The table sets Table and Index before Item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BlockSelectionUICellController : MonoBehaviour
{
    
    [SerializeField]
    private UISprite imageSprite = null;
    [SerializeField]
    private UISprite backgroundSprite = null;
    [SerializeField]
    private UISprite backgroundSelectedSprite = null;
    [SerializeField]
    private UILabel titleLabel = null;
    [SerializeField]
    private UIToggle toggle = null;
    [SerializeField]
    private UISprite selectedBackground = null;
    [SerializeField]
    private UISprite unlockButton = null;
    [SerializeField]
    private UISprite buyButton = null;
    [SerializeField]
    private UISprite confirmButton = null;
    [SerializeField]
    private UILabel costLabel = null;
    [SerializeField]
    private UILabel moneyCostLabel = null;
    [SerializeField]
    private UISprite weaponValue = null;
    [SerializeField]
    private UISprite spellValue = null;
    [SerializeField]
    private UISprite defenceValue = null;
    [SerializeField]
    private UISprite masteryLevel = null;

    /// <summary>
    /// SetupUI uses this item without a null check. It must be assigned before any archive update
    /// reaches an enabled cell.
    /// </summary>
    private BlockArchiveItem item;

    //	Accessors
    public UISprite ImageSprite { get { return this.imageSprite; } }
    public UISprite BackgroundSprite { get { return this.backgroundSprite; } }
    public UISprite BackgroundSelectedSprite { get { return this.backgroundSelectedSprite; } }
    public UILabel TitleLabel { get { return this.titleLabel; } }
    public UIToggle Toggle { get { return this.toggle; } }
    public UISprite SelectedBackground { get { return this.selectedBackground; } }
    public UISprite UnlockButton { get { return this.unlockButton; } }
    public UISprite BuyButton { get { return this.buyButton; } }
    public UISprite ConfirmButton { get { return this.confirmButton; } }
    public UILabel CostLabel { get { return this.costLabel; } }
    public UILabel MoneyCostLabel { get { return this.moneyCostLabel; } }
    public UISprite WeaponValue { get { return this.weaponValue; } }
    public UISprite SpellValue { get { return this.spellValue; } }
    public UISprite DefenceValue { get { return this.defenceValue; } }
    public UISprite MasteryLevel { get { return this.masteryLevel; } }
    
    //	Model
    public BlockSelectionUITableController Table { get; set; }
    public int Index { get; set; }
    public BlockArchiveItem Item {
        get { return this.item; }
        set
        {
            this.item = value;
            this.SetupUI();
        }
    }
    public event Action<BlockSelectionUICellController> TogglePressed = null;
    public event Action<BlockSelectionUICellController> UnlockButtonPressed = null;
    public event Action<BlockSelectionUICellController> ConfirmButtonPressed = null;
    public event Action<BlockSelectionUICellController> BuyButtonPressed = null;

    
    public void OnEnable()
    {
        ArchiveController.SharedController.ArchiveInfoUpdated += ArchiveInfoWasUpdated;
    }
    
    public void OnDisable()
    {
        if (ArchiveController.IsSharedControllerCreated)
        {
            ArchiveController.SharedController.ArchiveInfoUpdated -= ArchiveInfoWasUpdated;
        }
    }

    private void ArchiveInfoWasUpdated(ArchiveController controller)
    {
        this.SetupUI();
    }

    private void SetupUI()
    {
        this.TitleLabel.text = Localization.Get(this.Item.Title);

		// An empty icon name keeps the prefab's current sprite instead of clearing it.
		if (!string.IsNullOrEmpty(this.Item.BackgroundIconName))
        {
            this.BackgroundSprite.spriteName = this.Item.BackgroundIconName;
            this.BackgroundSelectedSprite.spriteName = this.Item.BackgroundIconName;
        }

        if (!string.IsNullOrEmpty(this.Item.IconName))
	    {
            this.ImageSprite.spriteName = this.Item.IconName;

		    // Calls SetupImageDimensions by name a tenth of a second later, so renaming that
		    // method breaks the call without a compile error.
		    this.Invoke("SetupImageDimensions", 0.1f);
	    }

        UITweener tween = this.ImageSprite.GetComponent<UITweener>();
        if (tween != null)
        {
            // Restarts the image tween from its start on every redraw, so it replays for each new
            // item or update.
            tween.ResetToBeginning();
            tween.PlayForward();
        }

        this.SetMasteryLevelIcon();
        
        ArchiveController archiveController = ArchiveController.SharedController;
        StoreItemConfig iapItem = StoreController.SharedController.GetItemFromArchiveId(this.Item.Identifier);
	    bool unlocked = archiveController.IsItemUnlocked(this.Item);

        // The valor path is used when valor points cover the cost or no store item exists.
        // Example: ValorCost 300 with 400 points shows the unlock button and cost. With 200 points
        // and a store item, it shows the buy button with the store price. An item that is already
        // unlocked hides both buttons.
        if (this.Item.ValorCost <= archiveController.ValorPoints || iapItem == null)
        {
            this.CostLabel.text = this.Item.ValorCost.ToString();
            this.UnlockButton.gameObject.SetActive(!unlocked);
            this.BuyButton.gameObject.SetActive(false);
        }
        else
        {
	        // The price and currency code are joined directly, with no separator.
	        this.MoneyCostLabel.text = iapItem.Price + iapItem.PriceCurrencyCode;
            this.BuyButton.gameObject.SetActive(!unlocked);
            this.UnlockButton.gameObject.SetActive(false);
        }

        // A locked item cannot be toggled, and its selected background stays disabled.
        Toggle.enabled = unlocked;
        SelectedBackground.enabled = unlocked;
        this.SetStatsValues();
    }

    private void SetupImageDimensions()
    {
        UISpriteData data = this.ImageSprite.GetAtlasSprite();
        // Example: a 200x100 atlas sprite gives a ratio of 2. At a height of 80, the anchors
        // become +80 and -80, making the image 160 wide around its center, which keeps the
        // sprite's proportions.
        float spriteAspectRatio = data.width / (float)data.height;
        this.ImageSprite.rightAnchor.absolute = Mathf.FloorToInt((spriteAspectRatio * this.ImageSprite.height) / 2);
        this.ImageSprite.leftAnchor.absolute = -Mathf.FloorToInt((spriteAspectRatio * this.ImageSprite.height) / 2);
    }

    private void SetMasteryLevelIcon()
    {
        Archive archive = ArchiveController.SharedController.Archive;

        // Uses the item field directly. The entry's MasteryLevel is used as the key into
        // MasteryLevels, so an entry must exist for the item.
        BlockArchiveEntry entry = archive.GetBlockEntry(item);

        MasteryLevelArchiveItem masteryLevelArchiveItem = ArchiveController.SharedController.MasteryLevels[entry.MasteryLevel];

        string spriteName = masteryLevelArchiveItem.SpriteName;
        // An empty sprite name leaves the previous mastery icon in place.
        if (!string.IsNullOrEmpty(spriteName))
        {
            this.MasteryLevel.spriteName = spriteName;
        }
    }

    private void SetStatsValues()
    {
        // fillAmount sets the fraction of each bar that is drawn, where a value of 1 fills the
        // bar.
        this.WeaponValue.fillAmount = Item.WeaponValue;
        this.SpellValue.fillAmount = Item.SpellValue;
        this.DefenceValue.fillAmount = Item.DefenceValue;
    }

    private void RefreshLabelText(UILabel label, float param)
    {
        // Replaces the label's localization parameters with a single entry, the number as text. A
        // label without JFGUILocalize is left unchanged.
        JFGUILocalize oblevioLabel = label.GetComponent<JFGUILocalize>();

        if (oblevioLabel == null)
        {
            return;
        }

        List<string> parameters = new List<string>();
        parameters.Add(param.ToString());

        oblevioLabel.Parameters = parameters;
    }

    public void ButtonWasPressed()
    {
        EventUtilities.Notify(this.TogglePressed, this);
    }

    public void UnlockButtonWasPressed()
    {
        EventUtilities.Notify(this.UnlockButtonPressed, this);
    }
    
    public void ConfirmButtonWasPressed()
    {
        EventUtilities.Notify(this.ConfirmButtonPressed, this);
    }
    
    public void BuyButtonWasPressed()
    {
        EventUtilities.Notify(this.BuyButtonPressed, this);
    }
}
