/*
 * A serializable pairing of a collectible prefab with its selection weight. Name is the prefab's
 * name, or empty when no prefab is set.
 */
using UnityEngine;

[System.Serializable]
public class CollectibleTableEntry
{
	[SerializeField]
	private Collectible collectiblePrefab;
	public Collectible CollectiblePrefab
	{
		get { return collectiblePrefab; }
	}
	
	public string Name
	{
		get { return CollectiblePrefab == null ? string.Empty : CollectiblePrefab.name; }
	}
	
	[SerializeField]
	private int weight;
	public int Weight
	{
		get { return weight; }
	}
}
