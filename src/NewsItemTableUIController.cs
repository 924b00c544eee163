/*
 * Table of news items taken from a NewsContainer, or from the shared container when none is set.
 * It sizes itself from that container's items and fills each cell with the item at its index. Cell
 * Pressed handlers are removed before a reload and added again after it. A cell press sets
 * SelectedIndex and raises Pressed.
 */
using System;

public class NewsItemTableUIController : UITableController<NewsItemCellUIController>
{
	#region Parameters

	private NewsContainer container;
	public NewsContainer Container {
		// Falls back to NewsContainer.SharedContainer whenever the field is null, so assigning
		// null brings the shared container back on the next read.
		get { return container ?? (container = NewsContainer.SharedContainer); }
		set { container = value; }
	}

	private ChildComponentList<NewsItem> NewsItems {
		get { return Container == null ? null : Container.NewsItems; }
	}

	public override int NumberOfCells {
		// With no container items the base count is used; 4 news items give 4 cells.
		get { return NewsItems == null ? base.NumberOfCells : NewsItems.Count; }
	}

	public event Action<NewsItemTableUIController, NewsItemCellUIController> Pressed;

	#endregion

	#region Private Methods

	public override void SetupCell(NewsItemCellUIController cellController, int index)
	{
		base.SetupCell(cellController, index);
		SetupCellData(cellController, index);
	}

	private void SetupCellData(NewsItemCellUIController cellController, int index)
	{
		// Cells past the end of the list keep their old data.
		if (cellController == null || index >= NewsItems.Count) {
			return;
		}

		cellController.Table = this;
		cellController.Index = index;
		cellController.Item = NewsItems[index];
	}

	public override void WillReloadData()
	{
		base.WillReloadData();
		// Detached before the rebuild so EndReloadData can reattach without duplicate handlers.
		EndListeningToCellsEvents();
	}

	public override void EndReloadData()
	{
		base.EndReloadData();
		BeginListeningToCellsEvents();
	}

	private void BeginListeningToCellsEvents()
	{
		var childComponentList = new ChildComponentList<NewsItemCellUIController>(gameObject, true);
		foreach (var cellController in childComponentList) {
			cellController.Pressed += OnCellControllerPressed;
		}
	}

	private void EndListeningToCellsEvents()
	{
		var childComponentList = new ChildComponentList<NewsItemCellUIController>(gameObject, true);
		foreach (var cellController in childComponentList) {
			cellController.Pressed -= OnCellControllerPressed;
		}
	}

	private void OnCellControllerPressed(NewsItemCellUIController cell)
	{
		// The selection is the cell's position in Cells.
		SelectedIndex = Cells.IndexOf(cell);
		EventUtilities.Notify(Pressed, this, cell);
	}
	
	#endregion
}
