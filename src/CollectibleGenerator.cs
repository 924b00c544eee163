/*
 * An actor that picks a weighted random entry from its table and instantiates that collectible
 * into its own zone. Nothing spawns without a zone or a positive total weight.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectibleGenerator : Actor
{
	[SerializeField]
	private List<CollectibleTableEntry> collectibleTable;
	public List<CollectibleTableEntry> CollectibleTable
	{
		get { return collectibleTable; }
	}
	
	private HashSet<CollectibleTableEntry> availableCollectibles;
	public HashSet<CollectibleTableEntry> AvailableCollectibles
	{
		// Built from the table on first access. Later edits to CollectibleTable do not reach this
		// set.
		get { return availableCollectibles ?? (availableCollectibles = new HashSet<CollectibleTableEntry>(CollectibleTable)); }
	}

	private int availableCollectiblesTotalWeight = 0;
	public int AvailableCollectiblesTotalWeight
	{
		get
		{
			// The total is cached once positive. A zero total is recomputed on every access.
			if (availableCollectiblesTotalWeight <= 0)
				availableCollectiblesTotalWeight = ComputeAvailableCollectiblesTotalWeight();
			
			return availableCollectiblesTotalWeight;
		}
	}

	private int ComputeAvailableCollectiblesTotalWeight()
	{
		int totalWeight = 0;
		foreach (CollectibleTableEntry entry in AvailableCollectibles)
			totalWeight += entry.Weight;
			
		return totalWeight;
	}

	public void GenerateCollectible()
	{
		CollectibleTableEntry entry = GetRandomAvailableCollectibleEntry();
		if (entry == null || Zone == null)
			return;
		
		// The instance is named after the prefab and handed to the zone, which parents it and
		// starts its gameplay.
		Collectible newCollectible = (Collectible)Instantiate(entry.CollectiblePrefab);
		newCollectible.name = entry.Name;
		
		Zone.AddActor(newCollectible);
	}

	private CollectibleTableEntry GetRandomAvailableCollectibleEntry()
	{
		if (AvailableCollectiblesTotalWeight <= 0)
			return null;
		
		// Random.Range's upper bound is exclusive. With weights 3 then 1, values 0 to 2 pick the
		// first entry and 3 picks the second.
		int randomWeight = Random.Range(0, AvailableCollectiblesTotalWeight);
		int weightIndex = 0;
		foreach (CollectibleTableEntry entry in AvailableCollectibles)
		{
			weightIndex += entry.Weight;
			if (randomWeight < weightIndex)
				return entry;
		}
		
		return null;
	}
}
