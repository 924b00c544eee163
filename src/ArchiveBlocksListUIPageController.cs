/*
 * Base page for the block archive list. ReloadData hands items to an ArchiveTableUIController. A
 * selection in the table is re-raised as ItemSelected, plays a sound and opens the detail view.
 * Subclasses override OpenDetail to show the chosen item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArchiveBlocksListUIPageController : UIArchivePageController
{
	public event Action<ArchiveBlocksListUIPageController> TableWillBeReloaded;
	public event Action<ArchiveBlocksListUIPageController, BlockArchiveItem> ItemSelected;


	[SerializeField]
	private ArchiveTableUIController itemTable;
	[SerializeField]
	private UILabel startingLabel;
	[SerializeField]
	private UILabel valorLabel;
	
	[SerializeField]
	private TabBarUIController tabBarController;
	
	bool detailOpened;


	public ArchiveTableUIController ItemTable
	{
		get { return itemTable; }
	}
	
	public UILabel StartingLabel
	{
		get { return startingLabel; }
	}
	
	public UILabel ValorLabel
	{
		get { return valorLabel; }
	}

	public TabBarUIController TabBarController
	{
		get { return tabBarController; }
	}
	
	public bool DetailOpened
	{
		get { return detailOpened; }
		set { detailOpened = value; }
	}
	
	public override void ReloadData(List<BlockArchiveItem> items)
	{
		if (ItemTable == null)
			return;
		
		// The selection handler is detached while the table reloads, so selection changes raised
		// during the reload are not handled. Calling -= before += keeps it subscribed only once.
		ItemTable.ItemSelectionChanged -= UIControllerItemSelected;
		EventUtilities.Notify(TableWillBeReloaded, this);
		
		RefreshValorLabel();
		ItemTable.Items = items;
		ItemTable.ReloadData();
		// After a reload the detail counts as closed, so the next selection opens it again.
		DetailOpened = false;
		
		ItemTable.ItemSelectionChanged += UIControllerItemSelected;
	}


	protected void RefreshValorLabel()
	{
		ValorLabel.text = ArchiveController.SharedController.ValorPoints.ToString();
	}

	public void ReloadItemData()
	{
		// Redraws the selected cell, for example after it was unlocked, then reopens the detail.
		ItemTable.SetupCell(ItemTable.SelectedIndex);
		UpdateSelectedIndex();
	}

	public void UpdateSelectedIndex()
	{
		OpenDetail();
		ItemTable.SetActiveCell();
	}

	public virtual void OpenDetail()
	{
		DetailOpened = true;
		var alpha = StartingLabel.GetComponent<TweenAlpha>();
		StartingLabel.gameObject.SetActive(false);
		alpha.PlayForward();
	}
	
	void UIControllerItemSelected(ArchiveTableUIController table, ArchiveItemUIController cell)
	{
		if (table == null || cell == null)
			return;
		
		EventUtilities.Notify(ItemSelected, this, cell.Item);
		MusicController.SharedController.PlayMenuSelectSFX();
		
		// UpdateSelectedIndex also calls OpenDetail, so on the first selection OpenDetail runs
		// twice.
		if (!DetailOpened)
			OpenDetail();
		
		UpdateSelectedIndex();
	}
	
	#region External Classes
	
	/// <summary>
	/// Listeners of ItemUnlockButtonPressed can set AllowSelection to false to stop the unlock
	/// flow.
	/// </summary>
	public class ArchiveBlockClickedAllowContext
	{
		public bool AllowSelection { get; set; }
	}
	
	#endregion
}
