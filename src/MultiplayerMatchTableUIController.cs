/*
 * Shows the multiplayer match entries in Items as table cells, tints the selected cell and reports
 * presses to listeners. SetupCell fills each cell with the entry at its index. Reloading is
 * bracketed: WillReloadData removes this table's handler from every child cell's Pressed event,
 * and EndReloadData adds it back. A press only updates SelectedIndex and raises
 * ItemSelectionChanged; colours change only when SetActiveCell is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiplayerMatchTableUIController : UITableController<MultiplayerMatchItemUIController>
{
	#region Parameters

	[SerializeField]
	private Color selectedColor;
	public Color SelectedColor {
		get { return selectedColor; }
		set { selectedColor = value; }
	}

	[SerializeField]
	private Color unselectedColor;
	public Color UnselectedColor {
		get { return unselectedColor; }
		set { unselectedColor = value; }
	}

	public event Action<MultiplayerMatchTableUIController, MultiplayerMatchItemUIController> ItemSelectionChanged;

	private List<MultiplayerMatchEntry> items;
	public List<MultiplayerMatchEntry> Items {
		get { return items; }
		set { items = value; }
	}

	public override int NumberOfCells {
		// Until Items is assigned, the base count is used; with a list of 3 entries the table asks
		// for 3 cells.
		get { return Items == null ? base.NumberOfCells : Items.Count; }
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Compares each cell's stored Index, written in SetupCellData, with SelectedIndex; exactly the
	/// matching cell gets SelectedColor and every other cell gets UnselectedColor.
	/// </summary>
	public void SetActiveCell()
	{
		foreach (var cell in Cells) {
			if (cell.Index == SelectedIndex) {
				cell.Background.color = SelectedColor;
			} else {
				cell.Background.color = UnselectedColor;
			}
		}
	}

	public override void SetupCell(MultiplayerMatchItemUIController cellController, int index)
	{
		base.SetupCell(cellController, index);
		SetupCellData(cellController, index);
	}

	public override void WillReloadData()
	{
		base.WillReloadData();
		// Handlers come off before the rebuild so that EndReloadData can add them again without a
		// cell ending up with two subscriptions.
		EndListeningToCellsEvents();
	}

	public override void EndReloadData()
	{
		base.EndReloadData();
		BeginListeningToCellsEvents();
	}

	private void BeginListeningToCellsEvents()
	{
		var childComponentList = new ChildComponentList<MultiplayerMatchItemUIController>(gameObject, true);
		foreach (var cellController in childComponentList) {
			cellController.Pressed += OnCellControllerPressed;
		}
	}

	private void EndListeningToCellsEvents()
	{
		var childComponentList = new ChildComponentList<MultiplayerMatchItemUIController>(gameObject, true);
		foreach (var cellController in childComponentList) {
			cellController.Pressed -= OnCellControllerPressed;
		}
	}

	private void SetupCellData(MultiplayerMatchItemUIController cellController, int index)
	{
		// Cells without a matching entry in Items are left as they are.
		if (cellController == null || index >= Items.Count) {
			return;
		}

		// Index written here is what SetActiveCell later matches against SelectedIndex.
		cellController.Table = this;
		cellController.Index = index;
		cellController.Item = Items[index];
	}

	private void OnCellControllerPressed(MultiplayerMatchItemUIController cell)
	{
		// The selection comes from the cell's position in Cells, not from its stored Index.
		SelectedIndex = Cells.IndexOf(cell);
		EventUtilities.Notify(ItemSelectionChanged, this, cell);
	}

	#endregion
}
