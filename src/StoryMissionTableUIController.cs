/*
 * Table of story mission rows, one cell per item. Each reload unsubscribes from the old cells,
 * gives each cell its table, index and item, and then subscribes to the new cells. A cell press
 * updates SelectedIndex and raises ItemSelectionChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryMissionTableUIController : UITableController<StoryMissionItemUIController>
{
	public event Action<StoryMissionTableUIController, StoryMissionItemUIController> ItemSelectionChanged;

	[SerializeField]
	private Color selectedColor;
	[SerializeField]
	private Color unselectedColor;

	private List<StoryMissionItem> items;

	public Color SelectedColor
	{
		get { return selectedColor; }
		set { selectedColor = value; }
	}

	public Color UnselectedColor
	{
		get { return unselectedColor; }
		set { unselectedColor = value; }
	}
	
	public List<StoryMissionItem> Items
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
			
			return Items.Count;
		}
	}

	public void SetActiveCell()
	{
		// Highlighting compares each cell's Index with SelectedIndex; a press does not trigger it,
		// so it must be called after the selection changes.
		foreach (StoryMissionItemUIController cell in Cells)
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

	public override void SetupCell(StoryMissionItemUIController cellController, int index)
	{
		base.SetupCell(cellController, index);

		SetupCellData(cellController, index);
	}

	public override void WillReloadData()
	{
		base.WillReloadData();

		EndListeningToCellsEvents();
	}

	public override void EndReloadData()
	{
		base.EndReloadData();

		BeginListeningToCellsEvents();
	}

	private void BeginListeningToCellsEvents()
	{
		ChildComponentList<StoryMissionItemUIController> cells
			= new ChildComponentList<StoryMissionItemUIController>(gameObject, true);

		foreach (StoryMissionItemUIController cell in cells)
		{
			cell.Pressed += OnCellControllerPressed;
		}
	}
	private void EndListeningToCellsEvents()
	{
		ChildComponentList<StoryMissionItemUIController> cells
			= new ChildComponentList<StoryMissionItemUIController>(gameObject, true);

		foreach (StoryMissionItemUIController cell in cells)
		{
			cell.Pressed -= OnCellControllerPressed;
		}
	}
	
	
	private void SetupCellData(StoryMissionItemUIController cellController, int index)
	{
		// Cells past the end of the list are skipped; Items must be non-null by the time cells are
		// set up.
		if (cellController == null || index >= Items.Count)
		{
			return;
		}
		
		cellController.Table = this;
		cellController.Index = index;
		cellController.Item = Items[index];
	}

	private void OnCellControllerPressed(StoryMissionItemUIController cell)
	{
		// SelectedIndex is the cell's position in Cells rather than its Index, so the two must
		// agree for SetActiveCell to highlight the pressed cell. Unlike the social rows, every
		// press raises the event, even on the cell that is already selected.
		SelectedIndex = Cells.IndexOf(cell);

		EventUtilities.Notify(ItemSelectionChanged, this, cell);
	}
}
