/*
 * Shows a block's localized title on a negation panel and fades the panel in. Assigning Item
 * redraws it. For accounts whose level is not Unlocked, the buy label and buy button are hidden. A
 * shop press is raised to listeners with this controller as the sender.
 */
using System;
using UnityEngine;

public class BlockNegationDetailUIController : NegationDetailUIController
{
	[SerializeField]
	private UIButton buyButton = null;
	[SerializeField]
	private UILabel negationBuyLabel = null;

	public UIButton BuyButton { get { return this.buyButton; } }
	public UILabel NegationBuyLabel { get { return this.negationBuyLabel; } }
	
	public event Action<BlockNegationDetailUIController> ShopButtonPressed = null;
	
    private BlockArchiveItem item = null;

    public BlockArchiveItem Item { 
        get
        { 
            return this.item; 
        }
        set 
        { 
            this.item = value; 
            this.SetupDetailInfo();
        }
    }

    public void SetupDetailInfo()
    {
        if (Item == null)
        {
            return;
        }
        
        string title = Localization.Get(Item.Title);

        RefreshLabelText(NegationLabel, title);

        // This branch only hides the buy controls and nothing here shows them again. Once hidden,
        // they stay hidden for later items, even after the account level changes.
        if (PlayerAccountController.SharedController.Account.Level != PlayerAccount.AccountLevel.Unlocked)
        {
	        NegationBuyLabel.gameObject.SetActive(false);
            BuyButton.gameObject.SetActive(false);
        }
        Fade.PlayForward();
    }

    public void OnShopButtonPressed()
    {
        EventUtilities.Notify(this.ShopButtonPressed, this);
    }

}
