/*
 * Store page that lists either bundles or single items in a table, chosen by IsBundlePage, and
 * forwards the table's ElementSelected events to ElementWasSelected while the page is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreItemsUIPageController : UIStorePageController
{
	[SerializeField]
	private StoreItemsUITableController table;

	public StoreItemsUITableController Table
	{
		get { return table; }
	}

	public override void ReloadData(List<StoreItemConfig> items)
	{
		base.ReloadData(items);

		Table.Items = items;
		Table.ReloadData();
	}

	public override void ReloadItems()
	{
		List<StoreItemConfig> temp = new List<StoreItemConfig>();
		
		StoreController storeController = StoreController.SharedController;
		ChildComponentList<StoreItemConfig> items = storeController.ItemConfigs;
		
		foreach (StoreItemConfig item in items)
		{
			// && binds tighter than ||, so bundle pages keep items that unlock more than one
			// collection item, other pages keep items that unlock exactly one, and items that
			// unlock none appear on neither.
			if (item.UnlockedCollectionItemIdentifiers.Count > 1 && IsBundlePage
			|| item.UnlockedCollectionItemIdentifiers.Count == 1 && !IsBundlePage)
			{
				temp.Add(item);
			}
		}
		
		ReloadData(temp);
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		Table.ElementSelected += ElementWasSelected;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		
		Table.ElementSelected -= ElementWasSelected;
	}
}
