/*
 * Raises DragStarted with this item when OnDragStart is called, so listeners know which item
 * started the drag.
 */
using System;
using UnityEngine;

public class ClonableDragAndDropItem : MonoBehaviour
{
	public event Action<ClonableDragAndDropItem> DragStarted = null;

	public void OnDragStart()
	{
		EventUtilities.Notify(this.DragStarted, this);
	}
}
