/*
 * One table row of store items laid out by a grid. Assigning Items tears down the old element
 * objects, adds one element prefab per item, sizes each element's collider to the grid cell width,
 * hands each controller its item and index, then repositions the grid. Press handlers are detached
 * before the rebuild and attached to the new children afterwards, and each element press is
 * re-raised through Pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIJFGGrid))]
public class StoreItemsUICellController : MonoBehaviour
{
	[SerializeField]
	private StoreItemsUIElementController elementPrefab;
	private UIJFGGrid grid;
	
	[SerializeField]
	private UIWidget widget;
	
	public event Action<StoreItemConfig> Pressed;

	private ChildComponentList<StoreItemsUIElementController> elements;
	
	private List<StoreItemConfig> items;

	private bool selected;

	public StoreItemsUIElementController ElementPrefab
	{
		get { return elementPrefab; }
	}

	public UIJFGGrid Grid
	{
			// RequireComponent guarantees the grid exists, so it is looked up once and then
			// cached.
			get { return grid ?? (grid = GetComponent<UIJFGGrid>()); }
	}

	public UIWidget Widget
	{
		get { return widget; }
	}

	public StoreItemsUITableController Table { get; set; }
	public int Index { get; set; }

	public ChildComponentList<StoreItemsUIElementController> Elements
	{
		get
		{
			if (elements == null)
			{
				elements = new ChildComponentList<StoreItemsUIElementController>(gameObject, true);
			}
			return elements;
		}
	}

	public List<StoreItemConfig> Items
	{
		get { return items;}
		set 
		{ 
			items = value;
			
			SetupCellUI();
		}
	}
	
	public bool Selected
	{
		get { return selected; }
		set { selected = value; }
	}

	private void BeginListeningToElementsEvents()
	{
		// needed for when we remove elements from the cell
		ChildComponentList<StoreItemsUIElementController> eltsForBeginningEvents
			= new ChildComponentList<StoreItemsUIElementController>(gameObject, true);

		foreach (StoreItemsUIElementController storeItem in eltsForBeginningEvents)
		{
			storeItem.Pressed += ElementWasPressed;
		}
	}

	private void EndListeningToElementsEvents()
	{
		ChildComponentList<StoreItemsUIElementController> elementsList = new ChildComponentList<StoreItemsUIElementController>(gameObject, true);

		foreach (StoreItemsUIElementController storeItem in elementsList)
		{
			storeItem.Pressed -= ElementWasPressed;
		}
	}

	private void SetupCellUI()
	{
		EndListeningToElementsEvents();

		foreach (StoreItemsUIElementController element in Elements)
		{
			// Destroy only takes effect at the end of the frame, so each old element is unparented
			// first to keep it out of the rebuilt children and the grid reposition.
			element.transform.parent = null;
			
			UnityEngine.Object.Destroy(element.gameObject);
		}

		// The cached element list was built once, so it is told to refresh now that its children
		// have changed.
		Elements.SetNeedsRefresh();

		for (int i = 0; i < Items.Count; i++)
		{
			GameObject element = NGUITools.AddChild(gameObject, ElementPrefab.gameObject);

			// The index is zero-padded, so 3 becomes "03 Element".
			element.name = i.ToString("D2") + " Element";

			BoxCollider collider = element.GetComponent<BoxCollider>();
			collider.size = new Vector2(Grid.CellWidth, collider.size.y);
			// Centering at half the width makes the collider start at the element's origin: a cell
			// width of 180 gives size 180 and center 90.
			collider.center = new Vector3(collider.size.x / 2, collider.center.y, collider.center.z);

			StoreItemsUIElementController elementController = element.GetComponent<StoreItemsUIElementController>();

			// A prefab without the controller still gets its object and collider but receives no
			// item.
			if (elementController == null)
			{
				continue;
			}

			SetupCell(elementController, i);
		}

		Grid.Reposition();

		BeginListeningToElementsEvents();
	}
	
	public void SetupCell(StoreItemsUIElementController elementController, int index)
	{
		elementController.Cell = this;
		elementController.Index = index;
		elementController.Item = Items[index];
	}


	public void ElementWasPressed(StoreItemConfig item)
	{
		EventUtilities.Notify(Pressed, item);
	}
}
