/*
 * Table of store items in which each cell is a row of up to RowItemsNumber items. Before a reload,
 * the panel's view width becomes the row width and the cell press handlers are removed. Each cell
 * is then sized and given its slice of Items, and afterwards the handlers are attached again so
 * that item presses come out as ElementSelected.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class StoreItemsUITableController : UITableController<StoreItemsUICellController>
{
	[SerializeField]
	private int rowItemsNumber;
	[SerializeField]
	private UIPanel panel;

	public event Action<StoreItemConfig> ElementSelected;
	
	private List<StoreItemConfig> items;

	public int RowItemsNumber
	{
		get { return rowItemsNumber; }
	}

	public UIPanel Panel
	{
		get { return panel; }
	}

	public List<StoreItemConfig> Items
	{
		get { return items; }
		set { items = value; }
	}

	public override int NumberOfCells
	{
		get 
		{
			if (Items == null)
				return base.NumberOfCells;
			
			return RowsNumberFromItems(Items.Count);
		}
	}

	private int RowsNumberFromItems(int numberOfItems)
	{
		// Rows round up: 7 items at 3 per row gives 3 rows, and the last row holds one item.
		return Mathf.CeilToInt((float)numberOfItems / (float)RowItemsNumber);
	}
	
	private void BeginListeningToElementsEvents()
	{
		ChildComponentList<StoreItemsUICellController> cells = new ChildComponentList<StoreItemsUICellController>(gameObject, true);
		foreach (StoreItemsUICellController cell in cells)
		{
			cell.Pressed += CellControllerWasPressed;
		}
	}

	private void EndListeningToElementsEvents()
	{
		ChildComponentList<StoreItemsUICellController> cells = new ChildComponentList<StoreItemsUICellController>(gameObject, true);
		foreach (StoreItemsUICellController cell in cells)
		{
			cell.Pressed -= CellControllerWasPressed;
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();

		EndListeningToElementsEvents();
	}

	public override void WillReloadData()
	{
		base.WillReloadData();

		Panel.Update();
		// Every row spans the full visible width of the panel.
		Grid.CellWidth = Panel.GetViewSize().x;
		
		EndListeningToElementsEvents();
	}

	public override void EndReloadData()
	{
		base.EndReloadData();

		BeginListeningToElementsEvents();
	}

	public override void SetupCell(StoreItemsUICellController cellController, int index)
	{
		base.SetupCell(cellController, index);

		SetupCellData(cellController, index);
	}
	
	private void SetupCellData(StoreItemsUICellController cellController, int index)
	{
		if (cellController == null || index > Items.Count)
		{
			return;
		}

		float cellWidth = Grid.CellWidth;
		// Each item slot gets an equal share of the row, so a row 900 wide at 3 per row gives
		// slots of 300.
		cellController.Grid.CellWidth = cellWidth / RowItemsNumber;
		
		BoxCollider collider = cellController.GetComponent<BoxCollider>();
		collider.size = new Vector2(cellWidth, collider.size.y);
		
		cellController.Table = this;
		cellController.Index = index;
	
		List<StoreItemConfig> itemsForController = new List<StoreItemConfig>();
		int firstElementIndex = index * RowItemsNumber;
		int lastElementIndex = firstElementIndex + RowItemsNumber;
		
		// Row index 2 at 3 per row covers items 6 to 8, but the Items.Count bound stops a 7-item
		// list after item 6.
		for(int i = firstElementIndex ; i < lastElementIndex && i < Items.Count ; i++)
		{
			itemsForController.Add(Items [i]);
		}

		// This is assigned last because the cell's setter rebuilds its elements using the grid
		// width set above.
		cellController.Items = itemsForController;
	}

	private void CellControllerWasPressed(StoreItemConfig element)
	{
		EventUtilities.Notify(ElementSelected, element);
	}
}
