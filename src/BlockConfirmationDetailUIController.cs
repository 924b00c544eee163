/*
 * Fills a confirmation panel with a block's localized title and valor cost, then plays its
 * fade-in. Assigning Item starts this.
 */
using UnityEngine;

public class BlockConfirmationDetailUIController : ConfirmationDetailUIController
{
    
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
        // A null item leaves the panel as it was and skips the fade.
        if (Item == null)
        {
            return;
        }
        
        string title = Localization.Get(Item.Title);

        RefreshLabelText(ConfirmationLabel, title, Item.ValorCost);

        Fade.PlayForward();
    }

}
