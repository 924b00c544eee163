/*
 * Pool of cells kept as children of this object. GetReusedCell returns the GameObject of the first
 * child component, or null when there is none, and marks the list for refresh so it is rebuilt on
 * the next access.
 */
using UnityEngine;

public class UIReusableCellContainer : MonoBehaviour {

	private ChildComponentList<MonoBehaviour> reusableCells;

	public ChildComponentList<MonoBehaviour> ReusableCells {
		get {
			if (reusableCells == null) {
				reusableCells = new ChildComponentList<MonoBehaviour>(gameObject, true);
			}
			return reusableCells;
		}
	}

	public void SetNeedsRefresh( ) {
		if (ReusableCells == null)
			return;
		ReusableCells.SetNeedsRefresh();
	}

	public GameObject GetReusedCell( ) {
		if (ReusableCells.Count <= 0)
			return null;
		GameObject reusedCell = ReusableCells[0].gameObject;
		ReusableCells.SetNeedsRefresh();
		return reusedCell;
	}
}
