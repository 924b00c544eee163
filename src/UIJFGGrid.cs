/*
 * Lays out this object's child transforms in a single row or column. Reposition reloads the child
 * list and computes the grid size from the cell size and the larger of the child count and
 * MinNumberOfElements. It then derives left and top offsets from the pivot and resizes each
 * child's UIWidget to the cell size before placing it. Three lazily filled dictionaries map each
 * arrangement and pivot value to the handler that sets the size, the offsets or the cell
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;



public class UIJFGGrid : MonoBehaviour {

	public enum GridArrangement { 
		FromLeftToRight, 
		FromRightToLeft, 
		FromTopToBottom, 
		FromBottomToTop
	}

	[SerializeField]
	private float cellWidth;

	[SerializeField]
	private float cellHeight;

	[SerializeField]
	private GridArrangement cellArrangement;

	[SerializeField]
	private UIWidget.Pivot cellPivot;

	/// <summary>
	/// Counts only toward the grid size, so a grid with fewer children still reserves room for this
	/// many, and that shifts the pivot offsets.
	/// </summary>
	[SerializeField]
	private int minNumberOfElements;


	private UIScrollView scrollView;
	/// <summary>
	/// Rebuilt on every Reposition call, so it reflects the children present at that moment.
	/// </summary>
	private ChildComponentList<Transform> childTransforms;

	private Dictionary<UIWidget.Pivot, System.Action> pivotHandlers;
	private Dictionary<GridArrangement, System.Action<int>> gridDimensionHandlers;
	private Dictionary<GridArrangement, System.Func<int, Vector3>> cellPositionHandlers;

	private float gridWidth;
	private float gridHeight;
	private float leftOffset;
	private float topOffset;



	public float CellWidth {
		get {
			return cellWidth;
		}
		set {
			cellWidth = value;
		}
	}

	public float CellHeight {
		get {
			return cellHeight;
		}
		set {
			cellHeight = value;
		}
	}

	public GridArrangement CellArrangement {
		get {
			return cellArrangement;
		}
		set {
			cellArrangement = value;
		}
	}
	public UIWidget.Pivot CellPivot {
		get {
			return cellPivot;
		}
		set {
			cellPivot = value;
		}
	}

	public int MinNumberOfElements {
		get {
			return minNumberOfElements;
		}
		set {
			minNumberOfElements = value;
		}
	}

	public UIScrollView ScrollView {
		get {
			return (scrollView ?? (scrollView = GetComponent<UIScrollView>()));
		}
	}

	public ChildComponentList<Transform> ChildTransforms {
		get {
			return childTransforms;
		}
		set {
			childTransforms = value;
		}
	}

	private Dictionary<UIWidget.Pivot, System.Action> PivotHandlers {
		get {
			if (pivotHandlers == null) {
				pivotHandlers = new Dictionary<UIWidget.Pivot, System.Action>();
				pivotHandlers[UIWidget.Pivot.TopLeft] = SetTopLeftPivot;
				pivotHandlers[UIWidget.Pivot.Top] = SetTopPivot;
				pivotHandlers[UIWidget.Pivot.TopRight] = SetTopRightPivot;
				pivotHandlers[UIWidget.Pivot.Left] = SetLeftPivot;
				pivotHandlers[UIWidget.Pivot.Center] = SetCenterPivot;
				pivotHandlers[UIWidget.Pivot.Right] = SetRightPivot;
				pivotHandlers[UIWidget.Pivot.BottomLeft] = SetBottomLeftPivot;
				pivotHandlers[UIWidget.Pivot.Bottom] = SetBottomPivot;
				pivotHandlers[UIWidget.Pivot.BottomRight] = SetBottomRightPivot;
			}
			return pivotHandlers;
		}
	}

	private Dictionary<GridArrangement, System.Action<int>> GridDimensionHandlers {
		get {
			if (gridDimensionHandlers == null) {
				gridDimensionHandlers = new Dictionary<GridArrangement, System.Action<int>>();
				gridDimensionHandlers[GridArrangement.FromLeftToRight] = SetHorizontalGridDimension;
				gridDimensionHandlers[GridArrangement.FromRightToLeft] = SetHorizontalGridDimension;
				gridDimensionHandlers[GridArrangement.FromTopToBottom] = SetVerticalGridDimension;
				gridDimensionHandlers[GridArrangement.FromBottomToTop] = SetVerticalGridDimension;
			}
			return gridDimensionHandlers;
		}
	}

	private Dictionary<GridArrangement, System.Func<int, Vector3>> CellPositionHandlers {
		get {
			if (cellPositionHandlers == null) {
				cellPositionHandlers = new Dictionary<GridArrangement, System.Func<int, Vector3>>();
				cellPositionHandlers[GridArrangement.FromLeftToRight] = SetLeftToRightArrangementPositions;
				cellPositionHandlers[GridArrangement.FromRightToLeft] = SetRightToLeftArrangementPositions;
				cellPositionHandlers[GridArrangement.FromTopToBottom] = SetTopToBottomArrangementPositions;
				cellPositionHandlers[GridArrangement.FromBottomToTop] = SetBottomToTopArrangementPositions;
			}
			return cellPositionHandlers;
		}
	}

	public float GridWidth {
		get {
			return gridWidth;
		}
		set {
			gridWidth = value;
		}
	}

	public float GridHeight {
		get {
			return gridHeight;
		}
		set {
			gridHeight = value;
		}
	}

	public float LeftOffset {
		get {
			return leftOffset;
		}
		set {
			leftOffset = value;
		}
	}

	public float TopOffset {
		get {
			return topOffset;
		}
		set {
			topOffset = value;
		}
	}

	//LOADER

	private ChildComponentList<Transform> LoadChildTransforms( ) {
		ChildComponentList<Transform> childTransformList = new ChildComponentList<Transform>(this.gameObject, true);
		return childTransformList;
	}

	//INTERFACE

	public void Reposition( ) {
		ChildTransforms = LoadChildTransforms();
		SetPositions();
	}

	private void SetPositions( ) {
		// Size must come first because the pivot handlers read GridWidth and GridHeight, and the
		// cell positions then read the offsets the pivot sets.
		SetGridRect(ChildTransforms.Count);
		SetPivot();
		SetScrollViewRect();
		for (int i = 0; i < ChildTransforms.Count; i++) {
			Transform childTransform = ChildTransforms[i];
			UIWidget widget = childTransform.GetComponent<UIWidget>();
			// Cell sizes are floored to whole units, so a width of 99.7 becomes 99.
			widget.SetDimensions(Mathf.FloorToInt(CellWidth), Mathf.FloorToInt(CellHeight));
			Vector3 cellPosition = GetCellPosition(i);
			childTransform.localPosition = cellPosition;
		}
	}

	private void SetGridRect(int itemsNumber) {
		// For example, cells of 100×50, FromLeftToRight, 3 children and a minimum of 5 give a grid
		// of 500×50. A TopLeft pivot then places the cells at x = -250, -150 and -50, with y = 25.
		int numberOfElements = Mathf.Max(MinNumberOfElements, itemsNumber);
		System.Action<int> handler;
		if (!GridDimensionHandlers.TryGetValue(CellArrangement, out handler))
			return;
		handler(numberOfElements);
	}

	public void SetPivot( ) {
		System.Action handler;
		if (!PivotHandlers.TryGetValue(CellPivot, out handler))
			return;
		handler();
	}

	private void SetScrollViewRect( ) {
		if (ScrollView == null)
			return;
	}

	private Vector3 GetCellPosition(int i) {
		System.Func<int, Vector3> handler;
		if (!CellPositionHandlers.TryGetValue(CellArrangement, out handler))
			return Vector3.zero;
		Vector3 cellPosition = handler(i);
		return cellPosition;
	}

	/// <summary>
	/// Each cell sits one cellHeight below the previous one, starting at TopOffset. x stays at
	/// LeftOffset and the child's own z is kept.
	/// </summary>
	private Vector3 SetTopToBottomArrangementPositions(int i) {
		Transform childTransform = ChildTransforms[i];
		float xPos = (0 + LeftOffset);
		float yPos = (-cellHeight * i) + TopOffset;
		float zPos = childTransform.localPosition.z;
		Vector3 cellPosition = new Vector3(xPos, yPos, zPos);
		return cellPosition;
	}

	/// <summary>
	/// Mirrors top-to-bottom: each cell sits one cellHeight above the previous one.
	/// </summary>
	private Vector3 SetBottomToTopArrangementPositions(int i) {
		Transform childTransform = ChildTransforms[i];
		float xPos = 0 + LeftOffset;
		float yPos = (cellHeight * i) + TopOffset;
		float zPos = childTransform.localPosition.z;
		Vector3 cellPosition = new Vector3(xPos, yPos, zPos);
		return cellPosition;
	}

	private Vector3 SetLeftToRightArrangementPositions(int i) {
		Transform childTransform = ChildTransforms[i];
		float xPos = (cellWidth * i) + LeftOffset;
		float yPos = (0 + TopOffset);
		float zPos = childTransform.localPosition.z;
		Vector3 cellPosition = new Vector3(xPos, yPos, zPos);
		return cellPosition;
	}
	
	/// <summary>
	/// Each cell sits one cellWidth left of the previous one, starting at LeftOffset.
	/// </summary>
	private Vector3 SetRightToLeftArrangementPositions(int i) {
		Transform childTransform = ChildTransforms[i];
		float xPos = (-(cellWidth * i) + LeftOffset);
		float yPos = (0 + TopOffset);
		float zPos = childTransform.localPosition.z;
		Vector3 cellPosition = new Vector3(xPos, yPos, zPos);
		return cellPosition;
	}

	/// <summary>
	/// A row spans numberOfElements cells wide and one cell high; the vertical version swaps the
	/// two.
	/// </summary>
	private void SetHorizontalGridDimension(int numberOfElements) {
		GridWidth = (CellWidth * numberOfElements);
		GridHeight = CellHeight;
	}

	private void SetVerticalGridDimension(int numberOfElements) {
		GridWidth = CellWidth;
		GridHeight = (CellHeight * numberOfElements);
	}

	/// <summary>
	/// Each pivot handler sets the point where cell 0 is placed as plus or minus half the grid
	/// size. For a 500×50 grid, TopLeft gives (-250, 25) and BottomRight gives (250, -25).
	/// </summary>
	private void SetTopLeftPivot( ) {
		LeftOffset = -GridWidth/2;
		TopOffset = GridHeight/2;
	}

	private void SetTopPivot( ) {
		LeftOffset = 0;
		TopOffset = GridHeight/2;	
	}

	private void SetTopRightPivot( ) {
		LeftOffset = GridWidth/2;
		TopOffset = GridHeight/2;	
	}

	private void SetLeftPivot( ) {
		LeftOffset = -GridWidth/2;
		TopOffset = 0;
	}

	private void SetCenterPivot( ) {
		LeftOffset = 0;
		TopOffset = 0;
	}

	private void SetRightPivot( ) {
		LeftOffset = GridWidth/2;
		TopOffset = 0;
	}

	private void SetBottomLeftPivot( ) {
		LeftOffset = -GridWidth/2;
		TopOffset = -GridHeight/2;
	}

	private void SetBottomPivot( ) {
		LeftOffset = 0;
		TopOffset = -GridHeight/2;
	}

	private void SetBottomRightPivot( ) {
		LeftOffset = GridWidth/2;
		TopOffset = -GridHeight/2;
	}
}
