/*
 * Moves its object by each drag delta, scaled by the UI root's pixel size adjustment, optionally
 * keeps it inside a panel's bounds, and reports drag end through DragEnded.
 */
using UnityEngine;

public class CloneDragAndDropItem : MonoBehaviour
{
	public event System.Action<CloneDragAndDropItem> DragEnded;

	[SerializeField]
	private UIRoot root = null;
	[SerializeField]
	private UIPanel restrainingArea = null;
	
	public void OnDrag(Vector2 delta)
	{
		Vector3 movement = delta * root.pixelSizeAdjustment;
		transform.localPosition += movement;
		if (restrainingArea != null)
		{
			restrainingArea.ConstrainTargetToBounds(transform, true);	
		}
	}
	
	public void OnDragEnd()
	{
		if (DragEnded != null)
		{
			DragEnded(this);
		}
	}
}
