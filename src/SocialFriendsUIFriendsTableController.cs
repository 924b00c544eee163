/*
 * Table of friends for the social screen, with one cell per user in Items. SetupCell binds each
 * cell to its index, this table and its user. Around every reload the table drops its
 * subscriptions to the cells' Pressed events and takes them up again afterwards, recolouring the
 * selected cell at that point. Any cell press is raised again as the table's own Pressed event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocialFriendsUIFriendsTableController : UITableController<SocialUIUserController>
{
    #region fields

	[SerializeField]
	private Color selectedColor;
	
	[SerializeField]
	private Color unselectedColor;

    private List<User> items;

    #endregion

    #region events

	public event Action<SocialUIUserController> Pressed = delegate {};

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
		} }

	public List<User> Items 
	{ 
		get
		{
			return items;
		}
		set
		{
			items = value;
		} }

    public override int NumberOfCells
    {
        get
        {
            // Without Items, the cell count falls back to the base table's count.
            if (Items == null)
            {
                return base.NumberOfCells;
            }
            return Items.Count;
        }
    }

	#endregion

	#region table overrides

    public override void SetupCell(SocialUIUserController cellController, int index)
	{
	    base.SetupCell(cellController, index);

	    // Cells past the end of Items get only the base setup.
	    if (cellController == null ||
	        index >= Items.Count)
	    {
	        return;
	    }

	    cellController.Index = index;
	    cellController.Table = this;
	    cellController.User = Items[index];
	}

	public void SetActiveCell ()
	{
		// Colours each cell by comparing its Index with SelectedIndex, so the index given in
		// SetupCell must match the base table's numbering.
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
        // Unsubscribing before the cells are rebuilt, and subscribing again in EndReloadData,
        // stops a cell from gaining a second handler across reloads.
        EndListeningToElementsEvents();
    }

    public override void EndReloadData()
    {
        base.EndReloadData();
        // Colours are set before listening resumes, so the rebuilt cells already show the current
        // selection.
        SetActiveCell();
        BeginListeningToElementsEvents();
    }

    #endregion

    #region private methods

    private void BeginListeningToElementsEvents ()
    {
        var cells = new ChildComponentList<SocialUIUserController>(gameObject, true);
        foreach (var cell in cells)
        {
            cell.Pressed += ElementWasPressed;
        }
    }
    
    private void EndListeningToElementsEvents ()
    {
        var cells = new ChildComponentList<SocialUIUserController>(gameObject, true);
        foreach (var cell in cells)
        {
            cell.Pressed -= ElementWasPressed;
        }
    }

    #endregion
    
	#region user interaction

    private void ElementWasPressed(SocialUIUserController element)
	{
		Pressed.Notify(element);
	}

	#endregion
}
