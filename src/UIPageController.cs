/*
 * Base page whose reload and enable/disable hooks are empty virtuals. OnEnable and OnDisable are
 * Unity messages, so overrides run whenever the object is activated or deactivated.
 */
using System.Collections.Generic;
using UnityEngine;



public class UIPageController : MonoBehaviour {

	//INTERFACE

	public virtual void ReloadData(List<StoreItemConfig> items) {
		return;
	}

	public virtual void ReloadData(List<BlockArchiveItem> items) {
		return;
	}

	public virtual void ReloadItems( ) {
		return;
	}

	public virtual void OnEnable( ) {
		return;
	}

	public virtual void OnDisable( ) {
		return;
	}
}
