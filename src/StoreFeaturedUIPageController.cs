/*
 * Fills the quarters of a featured store page with items in order. ReloadItems looks up the
 * featured IDs in order and hands the items to ReloadData. For each quarter, its layout from
 * Configs decides how many items it takes, the items are taken in order through the shared
 * currentIndex cursor, and the matching layout asset from PossibleConfigs is attached before the
 * quarter sets itself up. The cursor is reset afterwards, so the next reload starts from the first
 * item again.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreFeaturedUIPageController : UIStorePageController
{
	[SerializeField]
	private List<UIStoreFeaturedQuarterController> quarters;
	[SerializeField]
	private List<StoreFeaturedLayoutUIConfig.QuarterConf> configs;
	[SerializeField]
	private List<StoreFeaturedLayoutUIConfig> possibleConfigs;
	
	private Dictionary<StoreFeaturedLayoutUIConfig.QuarterConf, int> quarterConfItemsNumberHandlers;
	
	private int currentIndex;
	
	public List<UIStoreFeaturedQuarterController> Quarters
	{
		get { return quarters; }
	}

	public List<StoreFeaturedLayoutUIConfig.QuarterConf> Configs
	{
		get { return configs; }
	}

	public List<StoreFeaturedLayoutUIConfig> PossibleConfigs
	{
		get { return possibleConfigs; }
		set { possibleConfigs = value; }
	}

	private Dictionary<StoreFeaturedLayoutUIConfig.QuarterConf, int> QuarterConfItemsNumberHandlers
	{
		get
		{
			if (quarterConfItemsNumberHandlers == null)
			{
				quarterConfItemsNumberHandlers = new Dictionary<StoreFeaturedLayoutUIConfig.QuarterConf, int>()
				{
					{StoreFeaturedLayoutUIConfig.QuarterConf.OneBig, 1},
					
					{StoreFeaturedLayoutUIConfig.QuarterConf.TwoSquared, 2},
					
					{StoreFeaturedLayoutUIConfig.QuarterConf.TwoLong, 2}
				};
			}
			
			return quarterConfItemsNumberHandlers;
		}
	}

	public void WillReloadData()
	{
	}

	public void EndReloadData()
	{
		currentIndex = 0;
	}

	public override void ReloadData(List<StoreItemConfig> items)
	{
		base.ReloadData(items);
		
		WillReloadData();
		
		// Configs needs an entry for every quarter, and the items must cover the summed counts:
		// OneBig, TwoSquared and TwoLong take items 0, 1-2 and 3-4, five in all.
		for (int i = 0; i < Quarters.Count; i++)
		{					
			int quarterItemsNumber = GetQuarterItemsNumber(i);
			
			Quarters[i].Items = GetQuarterItems(items, quarterItemsNumber);
			Quarters[i].Config = GetQuarterConfig(i);
			Quarters[i].SetupQuarter();
		}
		
	 	EndReloadData();
	}

	public override void ReloadItems()
	{
		List<StoreItemConfig> temp = new List<StoreItemConfig>();
		
		StoreController storeController = StoreController.SharedController;
		List<string> itemIDs = storeController.FeaturedItemsIDs;
		for (int i = 0 ; i < itemIDs.Count ; i++)
		{
			StoreItemConfig item = storeController.GetItemFromID(itemIDs[i]);
			temp.Add(item);
		}
		
		ReloadData(temp);
	}

	private int GetQuarterItemsNumber(int index)
	{
		int val;
		// A layout missing from the map returns -1, so the loop in GetQuarterItems runs zero times
		// and that quarter gets an empty list.
		if(!QuarterConfItemsNumberHandlers.TryGetValue(Configs[index], out val)) 
		{
			// the value doesn't exist
			return -1;
		}

		return val;
	}
	
	private List<StoreItemConfig> GetQuarterItems(List<StoreItemConfig> items, int howMany)
	{
		List<StoreItemConfig> itemsInQuarter = new List<StoreItemConfig>();
	
		for (int i = 0; i < howMany; i++)
		{
			itemsInQuarter.Add(items[currentIndex]);
			currentIndex++;
		}

		return itemsInQuarter;
	}

	private StoreFeaturedLayoutUIConfig GetQuarterConfig(int index)
	{
		foreach (StoreFeaturedLayoutUIConfig config in PossibleConfigs)
		{
			// The first PossibleConfigs entry with the same layout wins, and null means the
			// quarter gets no layout asset.
			if (Configs[index] == config.Config)
			{
				return config;
			}
		}
		
		return null;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		
		// Subscribing on enable and unsubscribing on disable keeps re-enabling from adding a
		// second handler to each quarter.
		foreach (UIStoreFeaturedQuarterController quarter in Quarters)
		{
			quarter.Pressed += ElementWasSelected;
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
		
		foreach (UIStoreFeaturedQuarterController quarter in Quarters)
		{
			quarter.Pressed -= ElementWasSelected;
		}
	}
}
