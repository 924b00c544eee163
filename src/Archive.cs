/*
 * Keeps a player's persistent progress: a valor point balance, one unlock-and-mastery entry per
 * block item, and a sigil session of inscribed slots and per-sigil entries. Archive's setters and
 * AddBlockEntry raise their specific event and then the shared Changed event. Nested objects pass
 * their changes upward: a BlockArchiveEntry change becomes BlockEntriesChanged, and a SigilSession
 * change becomes SigilSessionChanged. Block entries live in a serialized list plus a
 * non-serialized dictionary keyed by item, which the add path writes together. Mastery edits are
 * made on a copy and committed only when the whole resulting set passes validation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Archive {

	public event Action<Archive> ValorPointsChanged;
	/// <summary>
	/// Raised after each specific event by NotifyChange, so a listener here hears every valor,
	/// block entry and sigil session notification.
	/// </summary>
	public event Action<Archive> Changed;
	public event Action<Archive> BlockEntriesChanged;
	public event Action<Archive> SigilSessionChanged;

	[SerializeField]
	private int valorPoints;

	[SerializeField]
	private List<BlockArchiveEntry> blockEntryList;
	/// <summary>
	/// Lookup index over blockEntryList keyed by item; it is private with no SerializeField, so
	/// Unity does not serialize it, and within this class only DidAddBlockEntry fills it, alongside
	/// the list.
	/// </summary>
	private Dictionary<BlockArchiveItem, BlockArchiveEntry> blockEntries;

	[SerializeField]
	private SigilSession sigilSession;


	public int ValorPoints {
		get {
			return valorPoints;
		}
		set {
			valorPoints = value;
			NotifyChange(ValorPointsChanged);
		}
	}

	/// <summary>
	/// The specific event fires first and the general Changed second, so a listener on both sees
	/// the detailed notification before the summary one.
	/// </summary>
	private void NotifyChange(Action<Archive> changeEvent) {
		EventUtilities.Notify(changeEvent, this);
		EventUtilities.Notify(Changed, this);
	}

	/// <summary>
	/// Deducts only when the balance covers the amount, going through the ValorPoints setter so
	/// both events fire. For example, 10 points paying 4 leaves 6 and returns true, while paying 12
	/// changes nothing and returns false. A negative amount always passes and raises the balance.
	/// </summary>
	public bool PayValor(int amount) {
		bool canPay = ValorPoints >= amount;
		if (canPay) {
			ValorPoints -= amount;
		}
		return canPay;
	}


	/*
	 * Used by anything requiring stuff from the archive
	 */
	public List<BlockArchiveEntry> BlockEntryList {
		get {
			return blockEntryList ?? (blockEntryList = new List<BlockArchiveEntry>());
		}
	}

	public Dictionary<BlockArchiveItem, BlockArchiveEntry> BlockEntries {
		get {
			return blockEntries ?? (blockEntries = new Dictionary<BlockArchiveItem, BlockArchiveEntry>());
		}
	}

	/// <summary>
	/// Creates a missing entry that starts unlocked only if the item's ValorCost is zero or less,
	/// and registers it through DidAddBlockEntry without raising BlockEntriesChanged. A non-null
	/// item therefore always yields a non-null entry.
	/// </summary>
	public BlockArchiveEntry GetBlockEntry(BlockArchiveItem blockItem) {
		if (blockItem == null) {
			return null;
		}

		BlockArchiveEntry blockEntry;
		if (!BlockEntries.TryGetValue(blockItem, out blockEntry)) {
			blockEntry = new BlockArchiveEntry();
			blockEntry.BlockItem = blockItem;
			blockEntry.Unlocked = blockItem.ValorCost <= 0;
			DidAddBlockEntry(blockEntry);
		}

		return blockEntry;
	}

	/// <summary>
	/// Unlike the item overload this never creates an entry: it scans the keys linearly, compares
	/// each item's Block with the given block, and returns null when no entry exists yet.
	/// </summary>
	public BlockArchiveEntry GetBlockEntry(Block block) {
		if (block == null) {
			return null;
		}

		if (BlockEntries == null) {
			return null;
		}

		foreach (BlockArchiveItem blockItem in BlockEntries.Keys) {
			if (block.Equals(blockItem.Block)) {
				return BlockEntries[blockItem];
			}
		}
		return null;
	}

	/// <summary>
	/// Events fire only when the entry was actually added, so duplicates and entries without an
	/// item are dropped silently.
	/// </summary>
	public void AddBlockEntry(BlockArchiveEntry blockEntry) {
		if (DidAddBlockEntry(blockEntry)) {
			NotifyChange(BlockEntriesChanged);
		}
	}

	/// <summary>
	/// Rejects null entries, entries without an item and items already present. Otherwise it
	/// appends to the serialized list, indexes the entry in the dictionary, and subscribes to its
	/// Changed event so later edits to the entry bubble up.
	/// </summary>
	private bool DidAddBlockEntry(BlockArchiveEntry blockEntry) {
		if (blockEntry == null || blockEntry.BlockItem == null || BlockEntries.ContainsKey(blockEntry.BlockItem)) {
			return false;
		}

		BlockEntryList.Add(blockEntry);
		BlockEntries[blockEntry.BlockItem] = blockEntry;

		BeginListeningBlockEntryEvents(blockEntry);
		return true;
	}

	private void BeginListeningBlockEntryEvents(BlockArchiveEntry blockEntry) {
		blockEntry.Changed += BlockEntryChanged;
	}

	private void BlockEntryChanged(BlockArchiveEntry blockEntry) {
		NotifyChange(BlockEntriesChanged);
	}


	/// <summary>
	/// The getter lazily creates a session and subscribes to it. The setter moves the subscription
	/// from the old session to the new one before notifying, so only the current session's changes
	/// are forwarded. Assigning null unsubscribes, and the next get creates a fresh session.
	/// </summary>
	public SigilSession SigilSession {
		get {
			if (sigilSession == null) {
				sigilSession = new SigilSession();
				BeginListeningSigilSessionEvents();
			}
			return sigilSession;
		}
		set {
			EndListeningSigilSessionEvents();
			sigilSession = value;
			BeginListeningSigilSessionEvents();
			NotifyChange(SigilSessionChanged);
		}
	}

	private void BeginListeningSigilSessionEvents() {
        if (sigilSession == null) {
            return;
        }
        sigilSession.Changed += SigilSessionModified;
    }

	private void EndListeningSigilSessionEvents() {
        if (sigilSession == null) {
            return;
        }
        sigilSession.Changed -= SigilSessionModified;
    }

	private void SigilSessionModified(SigilSession sigilSession) {
		NotifyChange(SigilSessionChanged);
	}

}


/// <summary>
/// Per-item record of unlock state, mastery level and chosen masteries; every setter and every
/// committed mastery edit raises Changed, which the owning Archive forwards.
/// </summary>
[Serializable]
public class BlockArchiveEntry {

	public event Action<BlockArchiveEntry> Changed;

	[SerializeField]
	private BlockArchiveItem blockItem;
	[SerializeField]
	private bool unlocked;
	[SerializeField]
	private int masteryLevel;
	[SerializeField]
	private List<MasteryArchiveItem> masteries;

	public BlockArchiveItem BlockItem {
		get {
			return blockItem;
		}
		set {
			blockItem = value;
			NotifyChanged();
		}
	}

	private void NotifyChanged() {
		EventUtilities.Notify(Changed, this);
	}

	public bool Unlocked {
		get {
			return unlocked;
		}
		set {
			unlocked = value;
			NotifyChanged();
		}
	}

	public int MasteryLevel {
		get {
			return masteryLevel;
		}
		set {
			masteryLevel = value;
			NotifyChanged();
		}
	}

	public List<MasteryArchiveItem> Masteries {
		get {
			return masteries ?? (masteries = new List<MasteryArchiveItem>());
		}
	}

	/// <summary>
	/// Changes no state: the mastery must be new to the list, and the list as it would look after
	/// adding or replacing must pass AreMasteriesValid.
	/// </summary>
	public bool CanAddMastery(MasteryArchiveItem mastery) {
		return !Masteries.Contains(mastery) &&
		       AreMasteriesValid(GetMasteriesByAdding(mastery));
	}

	/// <summary>
	/// Builds a sorted candidate copy: a mastery sharing a tier with an existing one takes its
	/// place, otherwise it is appended. Example: from [A at level 0, B at level 1], adding C at
	/// level 1 gives [A, C], so the count stays at two.
	/// </summary>
	private List<MasteryArchiveItem> GetMasteriesByAdding(MasteryArchiveItem mastery) {
		List<MasteryArchiveItem> newMasteries = new List<MasteryArchiveItem>(masteries);

		if (!DidReplaceExistingMastery(mastery, newMasteries)) {
			// Add mastery if it didn't replace a previous one.
			newMasteries.Add(mastery);
		}

		SortMasteries(newMasteries);
		return newMasteries;
	}

	private bool DidReplaceExistingMastery(MasteryArchiveItem mastery, List<MasteryArchiveItem> masteries) {
		// Replace mastery if it has a mastery with same identifier.
		for (int i = 0; i < masteries.Count; i++) {
			if (mastery.TierEquals(masteries[i])) {
				masteries[i] = mastery;
				return true;
			}
		}

		return false;
	}

	private void SortMasteries(List<MasteryArchiveItem> masteries) {
		// Ascending by Tier.Level, so lower tiers come first in the committed list.
		masteries.Sort((a, b) => a.Tier.Level.CompareTo(b.Tier.Level));
	}

	/// <summary>
	/// The stored list is swapped for the validated copy only when the whole candidate set is
	/// valid, so a failed add leaves masteries untouched and raises nothing.
	/// </summary>
	public void AddMastery(MasteryArchiveItem mastery) {
		if (mastery == null || Masteries.Contains(mastery)) {
			return;
		}

		List<MasteryArchiveItem> newMasteries;
		if (!AreMasteriesValid(newMasteries = GetMasteriesByAdding(mastery))) {
			return;
		}

		masteries = newMasteries;
		NotifyChanged();
	}

	/// <summary>
	/// A set is valid when it holds no more masteries than MasteryLevel and every member passes the
	/// tier checks; with MasteryLevel 2, a third mastery in a new tier is refused. A null list
	/// counts as valid.
	/// </summary>
	private bool AreMasteriesValid(List<MasteryArchiveItem> masteries) {
		if (masteries == null) {
			return true;
		}

		if (masteries.Count > MasteryLevel) {
			return false;
		}

		foreach (MasteryArchiveItem mastery in masteries) {
			if (!IsMasteryTierValid(mastery, masteries)) {
				return false;
			}
		}

		return true;
	}

	private bool IsMasteryTierValid(MasteryArchiveItem mastery, List<MasteryArchiveItem> masteries) {
		return mastery != null && 
			IsMasteryTierUnique(mastery, masteries) &&
			IsMasteryTierSupported(mastery, masteries);
	}

	/// <summary>
	/// Fails when a different mastery in the set shares this one's tier, so each tier holds at most
	/// one choice.
	/// </summary>
	private bool IsMasteryTierUnique(MasteryArchiveItem mastery, List<MasteryArchiveItem> masteries) {
		foreach (MasteryArchiveItem containedMastery in masteries) {
			if (!mastery.Equals(containedMastery) && mastery.TierEquals(containedMastery)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Level-0 tiers need no support; any other tier needs at least one member of the same set that
	/// IsTierSupportedBy accepts, which is why removals are validated as well.
	/// </summary>
	private bool IsMasteryTierSupported(MasteryArchiveItem mastery, List<MasteryArchiveItem> masteries) {
		if (mastery.Tier != null && mastery.Tier.Level == 0) {
			return true;
		}
		foreach (MasteryArchiveItem containedMastery in masteries) {
			if (mastery.IsTierSupportedBy(containedMastery)) {
				return true;
			}
		}
		return false;
	}

	public bool CanRemoveMastery(MasteryArchiveItem mastery) {
		return Masteries.Contains(mastery) &&
			AreMasteriesValid(GetMasteriesByRemoving(mastery));
	}

	/// <summary>
	/// Works on a copy, so a removal that would leave another mastery unsupported is refused. For
	/// example, removing the level-0 mastery that alone supports a level-1 one fails validation,
	/// and RemoveMastery returns without changes.
	/// </summary>
	private List<MasteryArchiveItem> GetMasteriesByRemoving(MasteryArchiveItem mastery) {
		List<MasteryArchiveItem> newMasteries = new List<MasteryArchiveItem>(masteries);
		newMasteries.Remove(mastery);
		SortMasteries(newMasteries);
		return newMasteries;
	}

	public void RemoveMastery(MasteryArchiveItem mastery) {
		if (mastery == null || !Masteries.Contains(mastery)) {
			return;
		}

		List<MasteryArchiveItem> newMasteries;
		if (!AreMasteriesValid(newMasteries = GetMasteriesByRemoving(mastery))) {
			return;
		}

		masteries = newMasteries;
		NotifyChanged();
	}

}

/// <summary>
/// Plain serialized pair of a sigil item and a count; its setters raise no events, so changing
/// Count notifies neither the session nor the archive.
/// </summary>
[Serializable]
public class SigilArchiveEntry {

	[SerializeField]
	private SigilArchiveItem sigilItem;
	[SerializeField]
	private int count;

	public SigilArchiveItem SigilItem {
		get {
			return sigilItem;
		}
		set {
			sigilItem = value;
		}
	}

	public int Count {
		get {
			return count;
		}
		set {
			count = value;
		}
	}
}

/// <summary>
/// Holds the inscribed sigil slots and the per-sigil entries; its setter and change methods raise
/// Changed, which Archive forwards as SigilSessionChanged.
/// </summary>
[Serializable]
public class SigilSession {

	public event Action<SigilSession> Changed;

	[SerializeField]
	private List<Sigil> inscribedSigils;

	[SerializeField]
	private List<SigilArchiveEntry> sigilEntryList;

	private Dictionary<SigilArchiveItem, SigilArchiveEntry> sigilEntries;

	/// <summary>
	/// Each read pads the list with null slots up to three, so indices 0 to 2 exist after any read;
	/// a longer list is left as it is. Assigning a list replaces it and notifies, and padding
	/// happens on the next read.
	/// </summary>
	public List<Sigil> InscribedSigils {
		get {
			if (inscribedSigils == null) {
				inscribedSigils = new List<Sigil>();
			}
			EnsureInscribedSigilCount();
			return inscribedSigils;
		}
		set {
			inscribedSigils = value;
			EventUtilities.Notify(Changed, this);
		}
	}

	private void EnsureInscribedSigilCount() {
		const int sigilEmptySlots = 3;
		while (inscribedSigils.Count < sigilEmptySlots) {
			inscribedSigils.Add(null);
		}
	}

	/// <summary>
	/// The index must lie within the padded list, since the List indexer throws
	/// ArgumentOutOfRangeException outside 0 to Count minus 1; a null sigil empties the slot.
	/// </summary>
	public void AddInscribedSigil(Sigil sigil, int index) {
		InscribedSigils[index] = sigil;
		EventUtilities.Notify(Changed, this);
	}

	public void SwitchInscribedSigils(int firstIndex, int secondIndex) {
		// Out-of-range indices return silently without notifying; equal indices pass and still
		// raise Changed.
		if (firstIndex < 0 || secondIndex < 0 || firstIndex > InscribedSigils.Count - 1 || secondIndex > InscribedSigils.Count - 1) {
			return;
		}
		Sigil firstSigil = InscribedSigils[firstIndex];
		Sigil secondSigil = InscribedSigils[secondIndex];

		// Swap inscribed sigils
		InscribedSigils[firstIndex] = secondSigil;
		InscribedSigils[secondIndex] = firstSigil;

		EventUtilities.Notify(Changed, this);
	}

	public List<SigilArchiveEntry> SigilEntryList {
		get {
			return sigilEntryList ?? (sigilEntryList = new List<SigilArchiveEntry>());
		}
	}

	public Dictionary<SigilArchiveItem, SigilArchiveEntry> SigilEntries {
		get {
			return sigilEntries ?? (sigilEntries = new Dictionary<SigilArchiveItem, SigilArchiveEntry>());
		}
	}

	/// <summary>
	/// An item not seen yet gets a zero-count entry registered through AddSigilEntry, which raises
	/// Changed, unlike Archive.GetBlockEntry, which adds silently.
	/// </summary>
	public SigilArchiveEntry GetSigilEntry(SigilArchiveItem sigilItem) {
		if (sigilItem == null) {
			return null;
		}

		SigilArchiveEntry sigilEntry;
		if (!SigilEntries.TryGetValue(sigilItem, out sigilEntry)) {
			sigilEntry = new SigilArchiveEntry();
			sigilEntry.SigilItem = sigilItem;
			sigilEntry.Count = 0;
			AddSigilEntry(sigilEntry);
		}
		return sigilEntry;
	}

	/// <summary>
	/// Entries without an item are ignored; the serialized list and the lookup dictionary are
	/// written together.
	/// </summary>
	public void AddSigilEntry(SigilArchiveEntry sigilEntry) {
		if (sigilEntry == null || sigilEntry.SigilItem == null) {
			return;
		}

		EndListeningSigilEntryEvents();

		SigilEntryList.Add(sigilEntry);
		SigilEntries[sigilEntry.SigilItem] = sigilEntry;

		BeginListeningSigilEntryEvents();

		EventUtilities.Notify(Changed, this);
	}

	private void BeginListeningSigilEntryEvents() {
	}

	private void EndListeningSigilEntryEvents() {
	}

}
