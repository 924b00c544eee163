/*
 * Table of chat messages, with one SocialUIChatMessageController cell per message in Items and the
 * base count used when Items is null. Before each reload, the grid's cell width is matched to the
 * width of the scroll panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialUIChatTableController : UITableController<SocialUIChatMessageController>
{
    #region fields

    private List<ChatMessage> items;

    #endregion
	
	#region properties

    public List<ChatMessage> Items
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
	
    public override void SetupCell(SocialUIChatMessageController cellController, int index)
	{
		base.SetupCell(cellController, index);
		
		if (cellController == null ||
			index >= Items.Count)
		{
			return;
		}
		
		cellController.Index = index;
		cellController.Table = this;
		cellController.Message = Items[index];
	}

    public override void WillReloadData()
    {
        base.WillReloadData();
        // The panel is updated first so that its view size is current when the width is read,
        // letting each cell span the visible width.
        ScrollView.panel.Update();
        Grid.CellWidth = ScrollView.panel.GetViewSize().x;
    }

    public override void EndReloadData()
    {
		base.EndReloadData();
	}

	#endregion
}
