using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Archive table UI controller.
/// A subclass of <see cref="UITableController"/> which models a core element in the pretty much all the screens,
/// the table representation for blocks and sigils.
/// </summary>
public class ArchiveTableUIController : UITableController<ArchiveItemUIController>
{
	#region Components/Properties

	/// <summary>
	/// Gets / Sets the selected color.
	/// </summary>
	/// <value>The selected color.</value>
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
	
	///<summary>Color used when cell is selected</summary>
	[SerializeField]
	private Color selectedColor;
	
	/// <summary>
	/// Gets / Sets the unselected color.
	/// </summary>
	/// <value>The unselected color.</value>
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
	
	///<summary>Color used when cell is not selected</summary>
	[SerializeField]
	private Color unselectedColor;

	/// <summary>
	/// Gets / Sets the items.
	/// </summary>
	/// <value>The items.</value>
	public List<BlockArchiveItem> Items
	{
		get { return items; }
		set { items = value; }
	}
	
	///<summary>The items to be displayed in the table.</summary>
	private List<BlockArchiveItem> items;

	/// <summary>
	/// Total number of cells to be created.
	/// </summary>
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

	/// <summary>
	/// Occurs when item selection changes.
	/// </summary>
	public event System.Action<ArchiveTableUIController, ArchiveItemUIController> ItemSelectionChanged;

	/// <summary>
	/// Sets the active cell.
	/// </summary>
	public void SetActiveCell()
	{
		// Only the cell whose Index equals SelectedIndex is tinted; all the others are reset, so
		// exactly one cell is highlighted at most.
		foreach(ArchiveItemUIController cell in Cells)
		{
			if(cell.Index == SelectedIndex)
			{
				cell.Background.color = SelectedColor;
				
			}
			else
			{
				cell.Background.color = UnselectedColor;
			}
		}
	}

	#region Overrides

	/// <summary>
	/// Setups the cell.
	/// </summary>
	public override void SetupCell (ArchiveItemUIController cellController, int index)
	{
		base.SetupCell (cellController, index);

		SetupCellData (cellController, index);
	}

	/// <summary>
	/// Overridden to continue processing before data is reloaded.
	/// </summary>
	public override void WillReloadData()
	{
		// Cell listeners are removed before the rebuild and added again after it, so a reused cell
		// is never subscribed twice.
		base.WillReloadData ();

		EndListeningToCellsEvents ();
	}

	/// <summary>
	/// Overridden to continue processing when data is reloaded.
	/// </summary>
	public override void EndReloadData()
	{
		base.EndReloadData ();

		BeginListeningToCellsEvents ();
	}

	#endregion

	#region Private members

	private void BeginListeningToCellsEvents()
	{
		var cellControllers = new ChildComponentList<ArchiveItemUIController>(gameObject, true);
		foreach (var cell in cellControllers)
		{
			cell.Pressed += OnCellControllerPressed;
		}
	}

	private void EndListeningToCellsEvents()
	{
		var cellControllers = new ChildComponentList<ArchiveItemUIController>(gameObject, true);
		foreach (var cell in cellControllers)
		{
			cell.Pressed -= OnCellControllerPressed;
		}
	}

	/// <summary>
	/// Setups the cell data.
	/// </summary>
	/// <param name="index">Index.</param>
	private void SetupCellData(ArchiveItemUIController cellController, int index)
	{
		// Cells past the end of Items are left without data. This needs Items to be set, or Count
		// throws.
		if(cellController == null || index >= Items.Count)
		{
			return;
		}
		
		// Assign table controller in charge of this cell.
		cellController.Table = this;
		
		// Assign cell index.
		cellController.Index = index;

		// Assign block.
		cellController.Item = Items [index];
	}

	private void OnCellControllerPressed(ArchiveItemUIController cell)
	{
		// The selection is the cell's position in Cells rather than its stored Index.
		SelectedIndex = Cells.IndexOf (cell);
		EventUtilities.Notify (ItemSelectionChanged, this, cell);
	}

	#endregion
}
