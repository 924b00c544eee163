/*
 * Lists Blocks for a tournament-mode room as table cells. The cell count follows Items, and
 * SetupCell gives each cell this table, its index and its Block. Cell press events are
 * unsubscribed before a reload and resubscribed after it, so each cell is wired once per reload. A
 * pressed cell becomes the selected index and is forwarded as ItemPressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Telvidor;
using System.Linq;


public class TournamentModeRoomTableUIController : UITableController<TournamentModeRoomCellUIController>
{
    public event Action<TournamentModeRoomTableUIController, TournamentModeRoomCellUIController> ItemPressed;

    #region Layout Parameters

    private List<Block> items;
    public List<Block> Items {
        get
        {
            return items;
        }
        set
        {
            items = value;
        }
    }

    #endregion

    public override int NumberOfCells
	{
		get
        {
            // With no Items assigned, the base class decides the count.
            if(Items == null)
            {
                return base.NumberOfCells;
            }

            return Items.Count;
        }
    }

    public override void SetupCell(TournamentModeRoomCellUIController cellController, int index)
    {
        base.SetupCell(cellController, index);

        SetupCellData(cellController, index);
    }

    public override void WillReloadData()
    {
        base.WillReloadData();

        // Unhooking before the base reload rebuilds cells keeps old handlers from stacking up with
        // the ones added in EndReloadData.
        EndListeningToCellsEvents();
    }

    public override void EndReloadData()
    {
        base.EndReloadData();

        BeginListeningToCellsEvents();
    }


    private void BeginListeningToCellsEvents()
    {
        var cells = new ChildComponentList<TournamentModeRoomCellUIController>(gameObject, true);

        foreach(var cell in cells)
        {
            cell.ItemPressed += OnCellControllerPressed;
        }
    }

    private void EndListeningToCellsEvents()
    {
        var cells = new ChildComponentList<TournamentModeRoomCellUIController>(gameObject, true);

        foreach(var cell in cells)
        {
            cell.ItemPressed -= OnCellControllerPressed;
        }
    }

    private void SetupCellData(TournamentModeRoomCellUIController cellController, int index)
    {
        // Items is read without a null check; an index past its end leaves the cell as it is.
        if(cellController == null || index >= Items.Count)
        {
            return;
        }

        cellController.Table = this;

        cellController.Index = index;

        cellController.Item = Items[index];
    }

    private void OnCellControllerPressed(TournamentModeRoomCellUIController cell)
    {
        // The selection is the cell's position in Cells, not its stored Index.
        this.SelectedIndex = Cells.IndexOf(cell);

        EventUtilities.Notify(ItemPressed, this, cell);
    }
}
