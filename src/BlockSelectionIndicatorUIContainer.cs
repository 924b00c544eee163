/*
 * Draws a fixed row of five indicator cells and highlights the one at ActualIndex. SetupUI creates
 * the cells and stores them in IndicatorSprites, keyed by position. UpdateUI only recomputes each
 * cell's Selected flag and redraws it. Setting ActualIndex refreshes nothing by itself, so callers
 * set it and then call UpdateUI. SetLayoutData should come first, because cell size is read from
 * the grid when a cell is created.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(UIJFGGrid))]
public class BlockSelectionIndicatorUIContainer : MonoBehaviour
{
    [SerializeField]
    private BlockSelectionIndicatorUICellController indicatorPrefab = null;

    private UIJFGGrid grid;
    private UIWidget widget;
    private int actualIndex;

    private Dictionary<int, BlockSelectionIndicatorUICellController> indicatorSprites = null;
    /// <summary>
    /// SetupUI and UpdateUI both loop from 0 to this count minus one.
    /// </summary>
    private int numberOfCells = 5;

    public BlockSelectionIndicatorUICellController IndicatorPrefab { get { return this.indicatorPrefab; } }
    
    public UIJFGGrid Grid 
    { 
        get
        {
            if (this.grid == null)
            {
	            this.grid = GetComponent<UIJFGGrid>();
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
                this.widget = GetComponent<UIWidget>();
            }
            return this.widget;
        }
    }
    public int ActualIndex
    {
        get { return this.actualIndex; }
        set
        {
            this.actualIndex = value;
        }
    }
	public Dictionary<int, BlockSelectionIndicatorUICellController> IndicatorSprites
	{
		get { return this.indicatorSprites ?? (this.indicatorSprites = new Dictionary<int, BlockSelectionIndicatorUICellController>()); }
	}

    public void SetLayoutData(Vector2 rootDimension)
    {
        int cellWidth = Mathf.FloorToInt((rootDimension.x / 16f) * 9f);
        int tableWidth = Mathf.FloorToInt((cellWidth * 88) / 100);
        int individualWidth = Mathf.FloorToInt(tableWidth / 5);
        this.Grid.CellHeight = individualWidth;
        this.Grid.CellWidth = individualWidth;
        // Uses the same sizing as the ability container, but the leftover height is divided by 2.3
        // instead of 2. With a height of 1200 and a table of 792, this gives floor(408/2.3) = 177
        // instead of 204.
        int yOffset = Mathf.FloorToInt((rootDimension.y - tableWidth) / 2.3f);
        this.Widget.bottomAnchor.absolute = yOffset;
    }

    public void SetupUI()
    {
        // Each call adds five new children. The dictionary keeps only the newest cell for each
        // index, and older cell objects stay in the hierarchy.
        for (int i = 0; i < numberOfCells; i++)
        {
            SetupBlockIndicatorUI(i);
        }
        this.Grid.Reposition();
    }

    public void UpdateUI()
    {
        for (int i = 0; i < numberOfCells; i++)
        {
            UpdateIndicator(i);
        }
        this.Grid.Reposition();
    }

    private void SetupBlockIndicatorUI(int index)
    {
        if (this.IndicatorPrefab == null)
        {
            return;
        }
        
        GameObject cellObj = NGUITools.AddChild(this.gameObject, this.IndicatorPrefab.gameObject);
        
        if (cellObj == null)
        {
            return;
        }

        // The name uses the dictionary count before this cell is stored. On a first run with no
        // skipped cells, this count equals index.
        int i = this.IndicatorSprites.Count;
                
        cellObj.name = i + " " + this.IndicatorPrefab.name;
        cellObj.transform.parent = this.gameObject.transform;
	    this.SetupIndicator(cellObj.GetComponent<BlockSelectionIndicatorUICellController>(), index);
    }

    private void SetupIndicator(BlockSelectionIndicatorUICellController indicatorController, int index)
    {
        if (indicatorController == null)
        {
            return;
        }
        
        int cellSize = Mathf.FloorToInt(this.Grid.CellWidth * 90f / 100f);
        // Cells are keyed by the loop index, not by the count used in the name.
        this.IndicatorSprites[index] = indicatorController;
        this.IndicatorSprites[index].Index = index;
        this.IndicatorSprites[index].Selected = index == ActualIndex;
        this.IndicatorSprites[index].Widget.SetDimensions(cellSize, cellSize);
        this.IndicatorSprites[index].SetupUI();
    }

    private void UpdateIndicator(int index)
    {
        // The indexer throws if the key was never stored, so UpdateUI must follow a SetupUI that
        // created every cell. The null check only catches cells that were stored and later
        // destroyed.
        if (this.IndicatorSprites[index] == null)
        {
            return;
        }

        this.IndicatorSprites[index].Selected = index == ActualIndex;
        this.IndicatorSprites[index].SetupUI();
    }

}
