/*
 * Archive page that overrides every UIPageController hook with an empty body, so reloading data or
 * enabling it does nothing here.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIArchivePageController : UIPageController {

	public override void ReloadData(List<StoreItemConfig> items) {
		return;
	}

	public override void ReloadData(List<BlockArchiveItem> items) {
		return;
	}

	public override void ReloadItems() {
		return;
	}

	public override void OnEnable() {
		return;
	}

	public override void OnDisable() {
		return;
	}
}
