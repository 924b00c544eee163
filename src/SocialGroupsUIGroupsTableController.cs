/*
 * Table of group chats for the social screen, with one cell per Group in Items. SetupCell binds
 * each cell to its index, this table and its group. Each reload is bracketed by dropping and
 * restoring the subscription to every cell's Pressed event, and EndReloadData also highlights the
 * cell at SelectedIndex. Presses from any cell are forwarded as this table's Pressed event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocialGroupsUIGroupsTableController : UITableController<SocialUIGroupController>
{
    #region fields

    [SerializeField]
    private Color selectedColor;

    [SerializeField]
    private Color unselectedColor;

    private List<Group> items;

    #endregion

    #region events

    public event Action<SocialUIGroupController> Pressed = delegate { };

    #endregion

    #region properties

    public Color SelectedColor
    {
        get
        {
            return selectedColor;
        }
        set
        {
            selectedColor = value;
        }
    }

    public Color UnselectedColor
    {
        get
        {
            return unselectedColor;
        }
        set
        {
            unselectedColor = value;
        }
    }

    public List<Group> Items
    {
        get
        {
            return items;
        }
        set
        {
            items = value;
        }
    }

    public override int NumberOfCells
    {
        get
        {
            // A null Items list hands the count back to the base table.
            if (Items == null)
            {
                return base.NumberOfCells;
            }
            return Items.Count;
        }
    }

    #endregion

    #region table overrides

    public override void SetupCell(SocialUIGroupController cellController, int index)
    {
        base.SetupCell(cellController, index);

        // Cells beyond the end of Items keep only the base setup.
        if (cellController == null ||
            index >= Items.Count)
        {
            return;
        }

        cellController.Index = index;
        cellController.Table = this;
        cellController.Group = Items[index];
    }

    /// <summary>
    /// Gives SelectedColor to the cell whose Index equals SelectedIndex and UnselectedColor to
    /// every other cell, so callers run it after the selection changes.
    /// </summary>
    public void SetActiveCell()
    {
        foreach (var cell in Cells)
        {
            if (cell.Index == SelectedIndex)
            {
                cell.Background.color = SelectedColor;
            }
            else
            {
                cell.Background.color = UnselectedColor;
            }
        }
    }

    public override void WillReloadData()
    {
        base.WillReloadData();
        // Handlers come off before the rebuild and go back on in EndReloadData, so no cell holds
        // the same handler twice.
        EndListeningToElementsEvents();
    }

    public override void EndReloadData()
    {
        base.EndReloadData();
        // Colours come first, so the rebuilt cells show the current selection before presses are
        // listened for again.
        SetActiveCell();
        BeginListeningToElementsEvents();
    }

    #endregion

    #region private methods

    private void BeginListeningToElementsEvents()
    {
        // Walks the child SocialUIGroupController components and attaches the forwarding handler
        // to each one.
        var cells = new ChildComponentList<SocialUIGroupController>(gameObject, true);
        foreach (var cell in cells)
        {
            cell.Pressed += ElementWasPressed;
        }
    }

    private void EndListeningToElementsEvents()
    {
        var cells = new ChildComponentList<SocialUIGroupController>(gameObject, true);
        foreach (var cell in cells)
        {
            cell.Pressed -= ElementWasPressed;
        }
    }

    #endregion

    #region user interaction

    private void ElementWasPressed(SocialUIGroupController element)
    {
        Pressed.Notify(element);
    }

    #endregion
}
