/*
 * Wraps the block negation controller and passes on its shop press and the close press, with this
 * root as the sender. The controller subscription is added in OnEnable and removed in OnDisable,
 * so each enable cycle holds one handler. SetupUI passes the item on, which makes the controller
 * redraw.
 */
using System;
using UnityEngine;

public class BlockNegationDetailUIRoot : NegationDetailUIRoot
{
    [SerializeField]
	private BlockNegationDetailUIController negationDetailController = null;

    public event Action<BlockNegationDetailUIRoot> CloseButtonPressed = null;
    public event Action<BlockNegationDetailUIRoot, BlockNegationDetailUIController> ShopButtonPressed = null;

    public BlockNegationDetailUIController NegationDetailController { get { return this.negationDetailController; } }
    
    public void OnEnable()
    {
        NegationDetailController.ShopButtonPressed += this.OnShopButtonPressed;
    }

    public void OnDisable()
    {
        NegationDetailController.ShopButtonPressed -= this.OnShopButtonPressed;
    }

    public void SetupUI(BlockArchiveItem item)
    {
        // Assigning through the property runs SetupDetailInfo, even when the same item is set
        // again.
        this.NegationDetailController.Item = item;
    }
    
    public void OnCloseButtonPressed()
    {
        EventUtilities.Notify(this.CloseButtonPressed, this);
    }
    
    public void OnShopButtonPressed(BlockNegationDetailUIController negationDetailController)
    {
        EventUtilities.Notify(this.ShopButtonPressed, this, negationDetailController);
    }

}
