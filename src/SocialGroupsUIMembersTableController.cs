/*
 * Table of a group's members, with one cell per user in Items. SetupCell gives each cell its
 * index, this table and its user. Without Items the count falls back to the base table, and cells
 * past the end of Items keep only the base setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialGroupsUIMembersTableController : UITableController<SocialUIMemberController>
{
    #region fields

    private List<User> items;

    #endregion

    #region properties

    public List<User> Items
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
			if (Items == null)
			{
				return base.NumberOfCells;
			}
			return Items.Count;
		}
	}
	
	#endregion
	
	#region table overrides
	
	public override void SetupCell(SocialUIMemberController cellController, int index)
	{
		base.SetupCell(cellController, index);
		
		if (cellController == null ||
			index >= Items.Count)
		{
			return;
		}
		
		cellController.Index = index;
		cellController.Table = this;
		cellController.User = Items[index];
	}
	
	#endregion
}
