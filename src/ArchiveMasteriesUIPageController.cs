/*
 * Lists the unlocked archive blocks that are not in the hide list, marks each cell with its
 * mastery-level badge, and hosts the masteries detail panel for the selected block. While enabled,
 * it listens to the detail panel and re-raises its upgrade and activation events as its own. It
 * also listens to ArchiveController's ArchiveInfoUpdated, which reloads the mastery trees.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ArchiveMasteriesUIPageController : ArchiveBlocksListUIPageController
{
	[SerializeField]
	ArchiveMasteriesDetailUIController detailController;
	
	[SerializeField]
	List<string> identifiersOfBlocksToHide;
	
	public event Action<ArchiveMasteriesUIPageController> MasteryLevelUpgraded;
	public event Action<ArchiveMasteriesUIPageController, MasteryArchiveItem> MasteryActivated;
	
	public ArchiveMasteriesDetailUIController DetailController
	{
		get { return detailController; }
	}
	
	public List<string> IdentifiersOfBlocksToHide
	{
		get { return identifiersOfBlocksToHide; }
	}
	
	public override void ReloadItems()
	{
		List<BlockArchiveItem> allItems = new List<BlockArchiveItem>();
		
		ArchiveController archive = ArchiveController.SharedController;
		foreach (BlockArchiveItem blockItem in archive.BlockArchiveItems)
		{
			// Identifiers in the hide list are matched exactly against each block's Identifier.
			if (archive.IsItemUnlocked(blockItem) && !IdentifiersOfBlocksToHide.Contains(blockItem.Identifier))
			{
				allItems.Add(blockItem);
			}
		}
		ReloadData(allItems);
		
		SetupMasteryLevelIcons();
	}
	
	/// <summary>
	/// Indexes MasteryLevels by each cell's mastery level. An empty sprite name leaves that cell's
	/// badge as it was rather than hiding it.
	/// </summary>
	void SetupMasteryLevelIcons()
	{
		foreach (ArchiveItemUIController blockCellController in ItemTable.Cells)
		{
			Archive archive = ArchiveController.SharedController.Archive;
			BlockArchiveEntry entry = archive.GetBlockEntry(blockCellController.Item);
			MasteryLevelArchiveItem item = ArchiveController.SharedController.MasteryLevels[entry.MasteryLevel];
			string masteryLevelSpriteName = item.SpriteName;
			if (!String.IsNullOrEmpty(masteryLevelSpriteName))
			{
				blockCellController.MasteryLevelSprite.spriteName = masteryLevelSpriteName;
				blockCellController.MasteryLevelSprite.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// The badge and upgrade button are refreshed only when a block has already been opened. Every
	/// subscription made here is removed in OnDisable, so the two must stay paired.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		
		if (DetailController.Item != null)
		{
			DetailController.SetupMasteriesLevelUI();
		}
		
		DetailController.MasteryLevelUpgraded += MasteryLevelWasUpgraded;
		DetailController.MasteryActivated += MasteryWasActivated;
		ArchiveController.SharedController.ArchiveInfoUpdated += ArchiveInfoUpdated;
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		DetailController.MasteryLevelUpgraded -= MasteryLevelWasUpgraded;
		DetailController.MasteryActivated -= MasteryWasActivated;
		if (ArchiveController.IsSharedControllerCreated)
		{
			ArchiveController.SharedController.ArchiveInfoUpdated -= ArchiveInfoUpdated;
		}
	}
	
	/// <summary>
	/// An upgrade both spends valor and changes one block's level, so the valor label and every
	/// cell's badge are refreshed before the event is forwarded.
	/// </summary>
	void MasteryLevelWasUpgraded(ArchiveMasteriesDetailUIController detailController)
	{
		if (detailController == null)
		{
			return;
		}
		
		RefreshValorLabel();
		SetupMasteryLevelIcons();
		
		EventUtilities.Notify(MasteryLevelUpgraded, this);
	}
	
	void MasteryWasActivated(ArchiveMasteriesDetailUIController detailController, MasteryArchiveItem masteryItem)
	{
		if (detailController == null || masteryItem == null)
		{
			return;
		}
		
		EventUtilities.Notify(MasteryActivated, this, masteryItem);
	}
	
	void ArchiveInfoUpdated(ArchiveController controller)
	{
		DetailController.ReloadTrees();
	}
	
	/// <summary>
	/// The detail object is activated before Item is set, because setting Item runs SetupDetailInfo
	/// with its fades and delayed sizing right away. The trees are reloaded only after Item is
	/// assigned, since ReloadTrees does nothing without an Item.
	/// </summary>
	public override void OpenDetail()
	{
		base.OpenDetail();
		
		DetailController.gameObject.SetActive(true);
		DetailController.Item = ItemTable.Items[ItemTable.SelectedIndex];
		DetailController.ReloadTrees();
	}
}
