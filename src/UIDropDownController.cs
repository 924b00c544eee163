/*
 * Generic base for drop-down menus whose cells are instantiated from a prefab under a UIJFGGrid.
 * ReloadData destroys the current cells, creates NumberOfItems new ones and hands each to
 * SetupCell. It then repositions the grid and collapses the menu. Subclasses supply NumberOfItems,
 * SetupCell and UpdateDropDownMenu; the base versions produce zero cells and do nothing.
 */
using UnityEngine;



public class UIDropDownController<DropDownCellType> : MonoBehaviour where DropDownCellType : UIDropDownCellController {

	[SerializeField]
	private DropDownCellType cellPrefab;

	[SerializeField]
	private UIButton dropDownButton;

	[SerializeField]
	private UILabel dropDownLabel;

	[SerializeField]
	private UISprite dropDownIcon;

	[SerializeField]
	private UIJFGGrid grid;

	[SerializeField]
	private ChildComponentList<DropDownCellType> items;

	private int selectedIndex;
	private bool isExtended;


	public DropDownCellType CellPrefab {
		get {
			return cellPrefab;
		}
	}

	public UIButton DropDownButton {
		get {
			return dropDownButton;
		}
	}

	public UILabel DropDownLabel {
		get {
			return dropDownLabel;
		}
	}

	public UISprite DropDownIcon {
		get {
			return dropDownIcon;
		}
	}

	public UIJFGGrid Grid {
		get {
			return grid;
		}
	}

	/// <summary>
	/// Lazily builds the list of cell components under the grid, so Grid must be assigned before
	/// first use.
	/// </summary>
	protected ChildComponentList<DropDownCellType> Items {
		get {		
			if (items == null)
				items = new ChildComponentList<DropDownCellType>(Grid.gameObject, true);
			return items;
		}
	}

	public int SelectedIndex {
		get {
			return selectedIndex;
		}
		set {
			selectedIndex = value;
		}
	}

	public bool IsExtended {
		get {
			return isExtended;
		}
		set {
			isExtended = value;
		}
	}

	public virtual int NumberOfItems {
		get {
			return 0;
		}
	}

	public virtual void ReloadData( ) {
		foreach (DropDownCellType currentDataCell in Items) {
			DestroyItem(currentDataCell);
		}
		// Marks the cached list stale so the next access sees the new set of children.
		Items.SetNeedsRefresh();
		for (int i = 0; i < NumberOfItems; i++) {
			GameObject cellGameObject = NGUITools.AddChild(Grid.gameObject, CellPrefab.gameObject);
			// Names are zero-padded, so index 3 becomes "03 Item".
			cellGameObject.name = i.ToString("D2") + " Item";
			DropDownCellType newDataCell = cellGameObject.GetComponent<DropDownCellType>();
			// An instance whose prefab lacks the cell component stays under the grid but is never
			// set up.
			if (newDataCell == null)
				continue;
			SetupCell(newDataCell, i);
    	}
    	Grid.Reposition();
    	IsExtended = false;
	}

	private void DestroyItem(DropDownCellType item) {
		if (item == null)
			return;
		// Detaching comes before Destroy because Unity removes the object only after the current
		// frame. Without this step, the old cell would still be a grid child when Grid.Reposition
		// runs.
		item.transform.parent = null;
		Destroy(item.gameObject);
	}

	public virtual void SetupCell(DropDownCellType cellController, int index) {
		return;
	}

	//INTERFACE

	public void DropDownButtonPressed( ) {
		MusicController.SharedController.PlayMenuSelectSFX();
		UpdateDropDownMenu();
	}

	public virtual void UpdateDropDownMenu( ) {
		return;
	}
}
