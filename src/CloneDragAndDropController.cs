/*
 * Coordinates a drag that starts on one of several child items but is carried out by a single
 * shared clone. When a child reports a drag start, the controller records it as the cloned item,
 * moves the clone to its position and raises DragBegan. When the clone reports its drag end, it
 * raises DragFinished, hides the clone, clears the touch's dragged object and forgets the cloned
 * item.
 */
using UnityEngine;

public class CloneDragAndDropController : MonoBehaviour
{   
	public event System.Action<CloneDragAndDropController> DragFinished;
	public event System.Action<CloneDragAndDropController, ClonableDragAndDropItem> DragBegan;
	
	[SerializeField]
	private UIRoot root = null;
	[SerializeField]
	private UIPanel restrainingArea = null;
	[SerializeField]
	private CloneDragAndDropItem clone = null;
	
	public CloneDragAndDropItem Clone
	{
		get
		{
			return clone;
		}
	}
	
	private ClonableDragAndDropItem cloned = null;
	public ClonableDragAndDropItem Cloned
	{
		get
		{
			return cloned;
		}
	}
	
	private ChildComponentList<ClonableDragAndDropItem> items = null;
	public ChildComponentList<ClonableDragAndDropItem> Items
	{
		get
		{
			if (items == null)
			{
				items = LoadItems();	
			}
			return items;
		}
	}
	/// <summary>
	/// Child items are gathered once, on first access to Items, and then cached.
	/// </summary>
	private ChildComponentList<ClonableDragAndDropItem> LoadItems()
	{
		return new ChildComponentList<ClonableDragAndDropItem>(gameObject, false);
	}
	
	public void OnEnable()
	{
		foreach (ClonableDragAndDropItem item in Items)
		{
			item.DragStarted += DragStarted;
		}
		
		clone.DragEnded += DragEnded;
	}
	
	public void OnDisable()
	{
		foreach (ClonableDragAndDropItem item in Items)
		{
			item.DragStarted -= DragStarted;
		}
	}
	
	private void DragStarted(ClonableDragAndDropItem item)
	{
		cloned = item;
		clone.transform.position = cloned.transform.position;
		
		EventUtilities.Notify<CloneDragAndDropController, ClonableDragAndDropItem>(DragBegan, this, item);
	}
	
	private void DragEnded(CloneDragAndDropItem item)
	{
		// With no recorded source item, the clone's drag end raises nothing and changes nothing.
		if (cloned != null)
		{
			EventUtilities.Notify<CloneDragAndDropController>(DragFinished, this);
			clone.gameObject.SetActive(false);
			// Clears the current touch's dragged object, so that touch no longer treats the clone
			// as being dragged.
			UICamera.currentTouch.dragged = null;
			cloned = null;
		}
	}
}
