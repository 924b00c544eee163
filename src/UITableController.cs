/*
 * Base for NGUI tables that fill a grid with cells of one component type inside a scroll view.
 * Subclasses supply NumberOfCells and override SetupCell. ReloadData clears the grid, takes pooled
 * cells from the reusable container or instantiates the prefab, and sets each cell up by index. It
 * then repositions the grid and resets scrolling a moment later. Selection is only stored here,
 * and SetupCell(int) refreshes one existing cell.
 */
using System;
using UnityEngine;
[RequireComponent(typeof(UIScrollView)), RequireComponent(typeof(UIJFGGrid))]
public class UITableController<TableCellType> : MonoBehaviour where TableCellType : Component
{
    [SerializeField]
    private TableCellType cellPrefab;
    private UIJFGGrid grid;
    private UIScrollView scrollView;
    [SerializeField]
    private UIReusableCellContainer reusableCellContainer;

    /// <summary>
    /// Built lazily over the grid's children. ReloadData marks it for refresh after moving the old
    /// cells out.
    /// </summary>
    private ChildComponentList<TableCellType> cells;

    /// <summary>
    /// -1 means nothing is selected, and SetupCell(int) treats it as out of range.
    /// </summary>
    private int selectedIndex = -1;

    public TableCellType CellPrefab
    {
        get
        {
            return cellPrefab;
        }
    }

    public UIJFGGrid Grid
    {
        get
        {
            // RequireComponent ensures both components exist on this object, so each lookup is
            // made once and then cached.
            return this.grid ?? (this.grid = base.GetComponent<UIJFGGrid>());
        }
    }

    public UIScrollView ScrollView
    {
        get
        {
            return this.scrollView ?? (this.scrollView = base.GetComponent<UIScrollView>());
        }
    }

    public UIReusableCellContainer ReusableCellContainer
    {
        get
        {
            return reusableCellContainer;
        }
    }

    private Transform CellParentTransform
    {
        get
        {
            return (!(ReusableCellContainer != null)) ? null : ReusableCellContainer.transform;
        }
    }

    public ChildComponentList<TableCellType> Cells
    {
        get
        {
            if (this.cells == null)
            {
                this.cells = new ChildComponentList<TableCellType>(Grid.gameObject, true);
            }
            return this.cells;
        }
    }

    public virtual int SelectedIndex
    {
        get
        {
            return selectedIndex;
        }

        set
        {
            selectedIndex = value;
        }
    }

    /// <summary>
    /// Zero here, so ReloadData builds no cells unless a subclass overrides this.
    /// </summary>
    public virtual int NumberOfCells
    {
        get
        {
            return 0;
        }
    }

    #region Overrrides

    public virtual void Start()
    {
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    #endregion

    public void ReloadData()
    {
        WillReloadData();

        foreach (var cell in Cells)
        {
            // With no container this parent is null, which detaches the old cells from the grid
            // and destroys them instead of pooling them.
            cell.transform.parent = CellParentTransform;
            if (CellParentTransform == null)
            {
                Destroy(cell.gameObject);
            }
        }

        // The cell list and the container are flagged to refresh after the moves above.
        Cells.SetNeedsRefresh();
        if (ReusableCellContainer != null)
        {
            ReusableCellContainer.SetNeedsRefresh();
        }

        for (var index = 0; index < NumberOfCells; index++)
        {
            var instantiatedCell = GetInstantiatedOrReusedCell(index);

            var tableCell = instantiatedCell.GetComponent<TableCellType>();

            // A cell without the component stays under the grid but is not set up.
            if (tableCell == null) continue;

            SetupCell(tableCell, index);
        }

        Grid.Reposition();

        // Invoke looks the method up by name, so renaming EndReloadData stops it from running. It
        // resets the scroll view again 0.05 seconds later.
        Invoke("EndReloadData", 0.05f);
    }

    private GameObject GetInstantiatedOrReusedCell(int index)
    {
        GameObject instantiatedCell;

        // Uses a pooled cell when the container provides one; otherwise it makes a new child of
        // the grid from the prefab.
        if ((ReusableCellContainer == null) || (instantiatedCell = ReusableCellContainer.GetReusedCell()) == null)
        {
            instantiatedCell = NGUITools.AddChild(Grid.gameObject, CellPrefab.gameObject);
        }

        instantiatedCell.transform.parent = Grid.transform;

        // Example: index 3 becomes "03 Item" and index 120 becomes "120 Item".
        instantiatedCell.name = index.ToString("D2") + " Item";

        return instantiatedCell;
    }

    public virtual void WillReloadData()
    {
        Grid.ScrollView.ResetPosition();
    }

    public virtual void EndReloadData()
    {
        Grid.ScrollView.ResetPosition();
    }

    public virtual void SetupCell(TableCellType cellController, int index)
    {
    }

    #region Each time the selection changes the cells in question
    // need to update to reflect their new visual state.

    public void SetupCell(int index)
    {
        // check for overflow
        if (index < 0 || index >= Cells.Count)
        {
            return;
        }
        SetupCell(Cells[index], index);
    }
    #endregion
}
