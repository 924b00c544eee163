/*
 * Singleton loaded from a prefab on first access. It fronts the player's Archive and the
 * configuration the archive refers to: block and sigil items found as child components of two
 * containers, mastery levels and trees, and the sigil collection. The Archive is fetched lazily
 * from the player account, after which every Archive.Changed is re-raised as ArchiveInfoUpdated.
 * Unlocking works on the Archive's block entry for an item and pays valor unless told not to.
 * Identifier and object lookups are linear scans returning the first match or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArchiveController : MonoBehaviour {

	public const string PrefabName = "Archive Controller";
	/// <summary>
	/// IsSharedControllerCreated compares through Unity's overloaded null check, so a destroyed
	/// instance counts as not created and SharedController loads a new one.
	/// </summary>
	private static ArchiveController sharedController;

	private Archive archive;
	[SerializeField]
	private GameObject blockArchiveItemsContainer;
	private ChildComponentList<BlockArchiveItem> blockArchiveItems;
	[SerializeField]
	private List<MasteryLevelArchiveItem> masteryLevels;
	[SerializeField]
	private List<MasteryTree> masteryTrees;
	[SerializeField]
	private SigilsCollection sigilCollection;
	[SerializeField]
	private GameObject sigilArchiveItemsContainer;
	private ChildComponentList<SigilArchiveItem> sigilArchiveItems;

	public event Action<ArchiveController> ArchiveInfoUpdated;

	public static ArchiveController SharedController {
		get {
			if (!IsSharedControllerCreated) {
				sharedController = SingletonUtility.LoadSingleton<ArchiveController>(ArchiveController.PrefabName);
			}
			return sharedController;
		}
	}

	public static bool IsSharedControllerCreated {
		get { return sharedController != null; }
	}

	public Archive Archive {
		get {
			return archive ?? LoadArchive();
		}
	}

	/// <summary>
	/// Subscribes once, since the result is cached, and immediately raises ArchiveInfoUpdated so
	/// listeners learn of the archive as soon as it loads.
	/// </summary>
	private Archive LoadArchive() {
		archive = PlayerAccountController.SharedController.Account.Archive;
		archive.Changed += ArchiveChanged;
		ArchiveChanged(archive);
		return archive;
	}

	private void ArchiveChanged(Archive archive) {
		EventUtilities.Notify(ArchiveInfoUpdated, this);
	}

	public int ValorPoints {
		get {
			return Archive.ValorPoints;
		}
		set {
			Archive.ValorPoints = value;
		}
	}

	private bool PayValor(int amount) {
		return Archive.PayValor(amount);
	}

	public GameObject BlockArchiveItemsContainer {
		get { return blockArchiveItemsContainer; }
	}

	public ChildComponentList<BlockArchiveItem> BlockArchiveItems {
		get {
			return blockArchiveItems ?? (blockArchiveItems = LoadItemConfigs());
		}
	}

	/// <summary>
	/// Built from the container's children and cached; without a container this returns null, and
	/// the getter tries again on the next access.
	/// </summary>
	private ChildComponentList<BlockArchiveItem> LoadItemConfigs() {
		if (BlockArchiveItemsContainer == null) {
			return null;
		}

		// Automatically include all subconfigs.
		return new ChildComponentList<BlockArchiveItem>(BlockArchiveItemsContainer);
	}

	/// <summary>
	/// Returns false for items outside BlockArchiveItems and for entries already unlocked, which
	/// includes items whose ValorCost is zero or less. Otherwise it returns the assigned value:
	/// free unlocks always succeed, and paid ones succeed only when PayValor deducts the cost. For
	/// example, 5 points against a cost of 8 leaves Unlocked false and the balance at 5, though the
	/// assignment still raises the entry's Changed event.
	/// </summary>
	public bool UnlockItem(BlockArchiveItem itemConfig, bool valorCostFree = false) {
		if (itemConfig == null || !BlockArchiveItems.Contains(itemConfig)) {
			return false;
		}

		BlockArchiveEntry archiveEntry;
		if ((archiveEntry = Archive.GetBlockEntry(itemConfig)) == null || archiveEntry.Unlocked) {
			return false;
		}

		return (archiveEntry.Unlocked = valorCostFree || PayValor(itemConfig.ValorCost));
	}

	/// <summary>
	/// The first call for an item creates its entry through GetBlockEntry, so this read can also
	/// insert silently.
	/// </summary>
	public bool IsItemUnlocked(BlockArchiveItem itemConfig) {
		if (itemConfig == null || !BlockArchiveItems.Contains(itemConfig)) {
			return false;
		}

		BlockArchiveEntry archiveEntry;
		if ((archiveEntry = Archive.GetBlockEntry(itemConfig)) == null) {
			return false;
		}

		return archiveEntry.Unlocked;
	}

	public BlockArchiveItem GetBlockItem(string blockIdentifier) {
		if (string.IsNullOrEmpty(blockIdentifier)) {
			return null;
		}

		foreach (BlockArchiveItem itemConfig in BlockArchiveItems) {
			if (blockIdentifier.Equals(itemConfig.Identifier)) {
				return itemConfig;
			}
		}
		return null;
	}

	/// <summary>
	/// Compares each item's Block with the prefab and returns the first match in child order.
	/// </summary>
	public BlockArchiveItem GetBlockItem(Block blockPrefab) {
		if (blockPrefab == null) {
			return null;
		}

		foreach (BlockArchiveItem itemConfig in BlockArchiveItems) {
			if (blockPrefab.Equals(itemConfig.Block)) {
				return itemConfig;
			}
		}
		return null;
	}

	public List<MasteryLevelArchiveItem> MasteryLevels {
		get { return masteryLevels; }
	}

	public List<MasteryTree> MasteryTrees {
		get { return masteryTrees; }
	}

	/// <summary>
	/// Trees are searched in list order, and the first one that resolves the identifier wins.
	/// </summary>
	public MasteryArchiveItem GetMasteryItem(string masteryIdentifier) {
		if (string.IsNullOrEmpty(masteryIdentifier)) {
			return null;
		}

		MasteryArchiveItem matchingMastery;
		foreach (MasteryTree masteryTree in MasteryTrees) {
			if (masteryTree.TryGetMasteryItem(masteryIdentifier, out matchingMastery)) {
				return matchingMastery;
			}
		}
		return null;
	}


	public SigilsCollection SigilCollection {
		get {
			return sigilCollection;
		}
	}

	public GameObject SigilArchiveItemsContainer {
		get { return sigilArchiveItemsContainer; }
	}

	public ChildComponentList<SigilArchiveItem> SigilArchiveItems {
		get {
			return sigilArchiveItems ?? (sigilArchiveItems = LoadSigilItems());
		}
	}

	private ChildComponentList<SigilArchiveItem> LoadSigilItems() {
		if (SigilArchiveItemsContainer == null) {
			return null;
		}

		// Automatically include all subconfigs.
		return new ChildComponentList<SigilArchiveItem>(SigilArchiveItemsContainer);
	}

	public SigilArchiveItem GetSigilItem(string sigilIdentifier) {
		if (string.IsNullOrEmpty(sigilIdentifier)) {
			return null;
		}

		foreach (SigilArchiveItem itemConfig in SigilArchiveItems) {
			if (sigilIdentifier.Equals(itemConfig.Identifier)) {
				return itemConfig;
			}
		}
		return null;
	}

	public SigilArchiveItem GetSigilItem(Sigil sigil) {
		if (sigil == null) {
			return null;
		}

		foreach (SigilArchiveItem itemConfig in SigilArchiveItems) {
			if (itemConfig.Sigil.Equals(sigil)) {
				return itemConfig;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a new list on each call, keeping the collection's order and only the sigils whose
	/// Level equals the given level.
	/// </summary>
	public List<Sigil> SigilCollectionFilteredByLevel(int level) {
		List<Sigil> filteredSigils = new List<Sigil>();
		foreach (Sigil sigil in SigilCollection.SigilsCollectionList) {
            if (sigil.Level.Equals(level)) {
				filteredSigils.Add(sigil);
			}
		}
		return filteredSigils;
	}

}
