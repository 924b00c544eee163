/*
 * Table of block selection cells backed by a list of BlockArchiveItem. The base table creates
 * cells and calls SetupCell for each one, which gives the cell its item. Around each reload, the
 * table removes its subscriptions from every child cell and then adds them back afterwards, so
 * repeated reloads do not stack handlers on the same cell. Cell events are re-raised with the
 * table as the sender. The selection is stored as an item identifier rather than a position, so it
 * follows the item when Items is reordered.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BlockSelectionUITableController : UITableController<BlockSelectionUICellController>
{
    
    private List<BlockArchiveItem> items;
    private string selectedCellIdentifier = null;

    public List<BlockArchiveItem> Items 
    {
        get 
        {
            return this.items;
        }
        set
        {
            // Setting Items does not reload the table. A reload must follow for the cells to
            // change.
            this.items = value;
        }
    }

    public override int NumberOfCells 
    {
        get
        {
            // Until Items is set, the cell count falls back to the base value.
            if (this.Items == null)
            {
                return base.NumberOfCells;
            }
            
            return this.Items.Count; 
        }
    }

    public string SelectedCellIndentifier 
    {
        get { return this.selectedCellIdentifier; }
        set
        {
            this.selectedCellIdentifier = value;
        }
    }

    public override int SelectedIndex 
    {
        // Finds the first cell whose item identifier equals the stored one and returns its
        // position in Cells, for example 2 for the third cell. It returns -1 when nothing matches,
        // including when the stored identifier is null. Every cell must have an item.
        get
        {
	        foreach (BlockSelectionUICellController cell in this.Cells)
            {
                if (cell.Item.Identifier.Equals(selectedCellIdentifier))
                {
                    return this.Cells.IndexOf(cell);
                }
            }
            return -1;
        }
    }


    public event Action<BlockSelectionUITableController, BlockSelectionUICellController> ItemSelectionChanged = null;
    public event Action<BlockSelectionUITableController, BlockSelectionUICellController> UnlockButtonPressed = null;
    public event Action<BlockSelectionUITableController, BlockSelectionUICellController> ConfirmButtonPressed = null;
    public event Action<BlockSelectionUITableController, BlockSelectionUICellController> BuyButtonPressed = null;

    public override void SetupCell(BlockSelectionUICellController cellController, int index)
    {
        base.SetupCell(cellController, index);
        this.SetupCellData(cellController, index);
    }

    public override void WillReloadData()
    {
        base.WillReloadData();
        // Runs after the base step and unsubscribes from whatever cell children exist at that
        // moment.
        this.EndListeningToCellsEvents();
    }

    public override void EndReloadData()
    {
        base.EndReloadData();
        // Subscribes after the base reload has finished, so cells created during the reload are
        // included.
        this.BeginListeningToCellsEvents();
    }

    private void BeginListeningToCellsEvents()
    {
        // A new list is built on each call, so it reflects the current children.
        ChildComponentList<BlockSelectionUICellController> cellControllers = new ChildComponentList<BlockSelectionUICellController>(this.gameObject, false);
        
	    foreach (BlockSelectionUICellController cellController in cellControllers)
        {
            cellController.TogglePressed += this.OnCellControllerPressed;
	        cellController.UnlockButtonPressed += this.OnUnlockButtonPressed;
		    cellController.ConfirmButtonPressed += this.OnConfirmButtonPressed;
		    cellController.BuyButtonPressed += this.OnBuyButtonPressed;
        }
    }

    private void EndListeningToCellsEvents()
    {
	    ChildComponentList<BlockSelectionUICellController> cellControllers = new ChildComponentList<BlockSelectionUICellController>(this.gameObject, false);
        
	    foreach (BlockSelectionUICellController cellController in cellControllers)
        {
            cellController.TogglePressed -= this.OnCellControllerPressed;
	        cellController.UnlockButtonPressed -= this.OnUnlockButtonPressed;
		    cellController.ConfirmButtonPressed -= this.OnConfirmButtonPressed;
		    cellController.BuyButtonPressed -= this.OnBuyButtonPressed;
        }
    }

    private void SetupCellData(BlockSelectionUICellController cellController, int index)
    {
        // Items must be non-null here. A cell whose index is past the end of Items keeps its
        // previous item.
        if (cellController == null ||index >= Items.Count)
        {
            return;
        }
        
        cellController.Table = this;
        cellController.Index = index;
        // Assigning the item redraws the cell.
        cellController.Item = this.Items[index];
    }

    private void OnCellControllerPressed(BlockSelectionUICellController cell)
    {
        EventUtilities.Notify(this.ItemSelectionChanged, this, cell);
    }

    private void OnUnlockButtonPressed(BlockSelectionUICellController cell)
    {
        EventUtilities.Notify(this.UnlockButtonPressed, this, cell);
    }

    private void OnConfirmButtonPressed(BlockSelectionUICellController cell)
    {
        EventUtilities.Notify(this.ConfirmButtonPressed, this, cell);
    }

    private void OnBuyButtonPressed(BlockSelectionUICellController cell)
    {
        EventUtilities.Notify(this.BuyButtonPressed, this, cell);
    }

}
