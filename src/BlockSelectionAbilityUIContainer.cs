/*
 * Builds a grid of ability icons from a cell prefab, one cell for each non-null entry of the
 * turret's SortedBlocks. Setting Turret first destroys the existing child cells. It then creates
 * new cells, sizes them, and repositions the grid in a custom order. SetLayoutData should run
 * before the cells are built, because each cell's size is read from the grid cell width when the
 * cell is created. AbilitySprites is a cached list of child cells, and it is marked for refresh
 * after cells are added or removed.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(UIGrid))]
public class BlockSelectionAbilityUIContainer : MonoBehaviour
{
    [SerializeField]
    private BlockSelectionAbilityUICellController cellPrefab = null;

    private Turret turret;
    private UIGrid grid;
    private UIWidget widget;
    private ChildComponentList<BlockSelectionAbilityUICellController> abilitySprites;

    public BlockSelectionAbilityUICellController CellPrefab { get { return this.cellPrefab; } }

    public Turret Turret
    {
        get{ return this.turret; }
        set
        {
            // Teardown runs on the old cells before the field changes. The new value must not be
            // null, because SetupUI reads its SortedBlocks.
            this.TeardownUI();
            this.turret = value;
            this.SetupUI();
        }
    }

    public UIGrid Grid 
    { 
        get
        {
            if (this.grid == null)
            {
	            this.grid = this.GetComponent<UIGrid>();
            }
            return this.grid; 
        } 
    }
    public UIWidget Widget
    {
        get
        {
            if (this.widget == null)
            {
                this.widget = this.GetComponent<UIWidget>();
            }
            return this.widget;
        }
    }
	public ChildComponentList<BlockSelectionAbilityUICellController> AbilitySprites
	{
		// The list is created on first use.
		get { return this.abilitySprites ?? (this.abilitySprites = new ChildComponentList<BlockSelectionAbilityUICellController>(this.gameObject, true)); }
	}

    public void SetLayoutData(Vector2 rootDimension)
    {
        // Example with a root of 1600x1200: cellWidth = floor(1600/16*9) = 900, tableWidth =
        // 900*88/100 = 792, individualWidth = 792/5 = 158, and yOffset = floor((1200-792)/2) =
        // 204.
        int cellWidth = Mathf.FloorToInt((rootDimension.x / 16f) * 9f);
        // (cellWidth * 88) / 100 and tableWidth / 5 are integer divisions, so the values are
        // already truncated before FloorToInt sees them.
        int tableWidth = Mathf.FloorToInt((cellWidth * 88) / 100);
        int individualWidth = Mathf.FloorToInt(tableWidth / 5);
        this.Grid.cellWidth = individualWidth;
        this.Grid.cellHeight = individualWidth;
        int yOffset = Mathf.FloorToInt((rootDimension.y - tableWidth) / 2f);
        // The bottom anchor offset is half the height left over after the square table, which
        // places the table at the vertical middle.
        this.Widget.bottomAnchor.absolute = yOffset;
    }

    public void TeardownUI()
    {
        List<BlockSelectionAbilityUICellController> turretAbilities = AbilitySprites.Components;

        foreach (BlockSelectionAbilityUICellController turretAbility in turretAbilities)
        {
            if (turretAbility == null)
            {
                continue;
            }
            // Destroy only takes effect at the end of the frame. Detaching first removes the cell
            // from the children at once, so the grid and the child list stop seeing it now.
            turretAbility.transform.parent = null;
            Destroy(turretAbility.gameObject);
        }

        // Marks the cached child list stale, so the next read of Components reflects the current
        // children.
        this.AbilitySprites.SetNeedsRefresh();
    }

    public void SetupUI()
    {
        // The comparer is assigned here because Reposition below uses it to order the cells.
        this.Grid.onCustomSort = this.CompareBlockFloors;
        for (int i = 0; i < Turret.SortedBlocks.Count; i++)
        {
            this.SetupAbilityIconUI(i);
        }
        this.Grid.Reposition();
    }
    
    private int CompareBlockFloors(Transform transformA, Transform transformB)
    {
        if (transformA == transformB || transformA == null || transformB == null)
        {
            return 0;
        }
        BlockSelectionAbilityUICellController cellControllerA = transformA.GetComponent<BlockSelectionAbilityUICellController>();
        BlockSelectionAbilityUICellController cellControllerB = transformB.GetComponent<BlockSelectionAbilityUICellController>();

        if (cellControllerA == null || cellControllerB == null)
        {
            return 0;
        }

        Block blockA = cellControllerA.Block;
        Block blockB = cellControllerB.Block;
        
        if (blockA == null || blockB == null)
        {
            return 0;
        }
        int indexA = Turret.SortedBlocks.IndexOf(blockA);
        int indexB = Turret.SortedBlocks.IndexOf(blockB);

        // A block earlier in SortedBlocks gets 1 and is placed after the other block, so the grid
        // shows blocks in reverse list order. Example: indexA 0 and indexB 2 give 1, so cell A
        // goes after cell B.
        int result = indexA < indexB ? 1 : -1;
        return result;
    }

    private void SetupAbilityIconUI(int index)
    {
        // A null block gets no cell, so there can be fewer cells than SortedBlocks.Count. Names
        // and Index still use the list position.
        if (Turret.SortedBlocks[index] == null || this.CellPrefab == null)
        {
            return;
        }
        
        GameObject cellObj = NGUITools.AddChild(this.gameObject, this.CellPrefab.gameObject);
        
        if (cellObj == null)
        {
            return;
        }
        
        // The list position prefixes the object name, for example 3 followed by the prefab name.
        cellObj.name = index + " " + this.CellPrefab.name;
        cellObj.transform.parent = this.gameObject.transform;
	    this.SetupIcon(cellObj.GetComponent<BlockSelectionAbilityUICellController>(), index);
	    this.AbilitySprites.SetNeedsRefresh();
    }

    private void SetupIcon(BlockSelectionAbilityUICellController cellController, int index)
    {
        if (cellController == null)
        {
            return;
        }

        // Each icon is 90% of the grid cell. For example, a cell width of 158 gives floor(142.2) =
        // 142.
        int cellSize = Mathf.FloorToInt(this.Grid.cellWidth * 90f / 100f);

        cellController.Block = Turret.SortedBlocks[index];
        cellController.Index = index;
        cellController.Widget.SetDimensions(cellSize, cellSize);
        cellController.SetupUI();
    }

}
