/*
 * Relays events from a block selection table and its show-all toggle as its own events, each
 * tagged with this root. It also loads items, shows or hides the list and runs a reverse-played
 * dismiss tween. Subscriptions are added in OnEnable and removed in OnDisable, so the relayed
 * events fire only while the object is active. Items given to ReloadItemsData are stored on the
 * table at once, but the table rebuild waits 0.1 seconds, and a new call within that window
 * restarts the delay. Dismissal deactivates the object only when PresentationTweenerDidFinish is
 * called after the reverse tween.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UIRoot))]
public class BlockSelectionUIRoot : MonoBehaviour
{
	[SerializeField] private UIWidget blocksList = default;
	[SerializeField] private BlockSelectionUITableController itemTable = default;
	[SerializeField] private UITweener presentationTweener = default;
	[SerializeField] private BlockSelectionShowAllUIController showAllToggle = default;
	[SerializeField] private BlockSelectionIndicatorUIContainer indicatorContainer = default;
	[SerializeField] private BlockSelectionAbilityUIContainer abilityIconsContainer = default;

	public event Action<BlockSelectionUIRoot, BlockSelectionUICellController> CommitItemSelected;
	public event Action<BlockSelectionUIRoot, BlockSelectionUICellController> CommitUnlockButtonPressed;
	public event Action<BlockSelectionUIRoot, BlockSelectionUICellController> CommitConfirmButtonPressed;
	public event Action<BlockSelectionUIRoot, BlockSelectionUICellController> CommitBuyButtonPressed;
	public event Action<BlockSelectionUIRoot, BlockSelectionShowAllUIController> TogglePressed;
	public event Action<BlockSelectionUIRoot> MenuButtonPressed;

	public UIWidget BlocksList { get { return blocksList; } }
	public BlockSelectionUITableController ItemTable { get { return itemTable; } }
	public UITweener PresentationTweener { get { return presentationTweener; } }
	public BlockSelectionShowAllUIController ShowAllToggle { get { return showAllToggle; } }
	public BlockSelectionIndicatorUIContainer IndicatorContainer { get { return indicatorContainer; } }
	public BlockSelectionAbilityUIContainer AbilityIconsContainer { get { return abilityIconsContainer; } }

	private UIRoot root = default(UIRoot);
	/// <summary>
	/// Looks up the required UIRoot component on first access and caches it.
	/// </summary>
	public UIRoot Root { get { if (root == null) { root = GetComponent<UIRoot>(); } return root; } }
	
	/// <summary>
	/// Set by Dismiss and run once by PresentationTweenerDidFinish; while it is null, a finished
	/// tween does nothing.
	/// </summary>
	private Action presentationTweenerFinishedHandler = null;

	public void OnEnable()
	{
		BeginListeningToUIEvents();
	}

	private void BeginListeningToUIEvents()
	{
		ItemTable.ItemSelectionChanged += OnItemPressed;
		ItemTable.UnlockButtonPressed += OnUnlockButtonPressed;
		ItemTable.ConfirmButtonPressed += OnConfirmButtonPressed;
		ItemTable.BuyButtonPressed += OnBuyButtonPressed;
		ShowAllToggle.ToggleWasPressed += ShowAllTogglePressed;
	}

	public void OnItemPressed(BlockSelectionUITableController table, BlockSelectionUICellController cell)
	{
		EventUtilities.Notify(CommitItemSelected, this, cell);
	}

	public void OnUnlockButtonPressed(BlockSelectionUITableController table, BlockSelectionUICellController cell)
	{
		EventUtilities.Notify(CommitUnlockButtonPressed, this, cell);
	}

	public void OnConfirmButtonPressed(BlockSelectionUITableController table, BlockSelectionUICellController cell)
	{
		EventUtilities.Notify(CommitConfirmButtonPressed, this, cell);
	}

	public void OnBuyButtonPressed(BlockSelectionUITableController table, BlockSelectionUICellController cell)
	{
		EventUtilities.Notify(CommitBuyButtonPressed, this, cell);
	}

	public void OnDisable()
	{
		EndListeningToUIEvents();
	}

	private void EndListeningToUIEvents()
	{
		ItemTable.ItemSelectionChanged -= OnItemPressed;
		ItemTable.UnlockButtonPressed -= OnUnlockButtonPressed;
		ItemTable.ConfirmButtonPressed -= OnConfirmButtonPressed;
		ItemTable.BuyButtonPressed -= OnBuyButtonPressed;
		ShowAllToggle.ToggleWasPressed -= ShowAllTogglePressed;
	}

	public void ReloadItemsData(List<BlockArchiveItem> items)
	{
		// Null items or a missing table leave the current items untouched.
		if (items == null || ItemTable == null) { return; }
		ItemTable.Items = items;
		// Cancelling first means a burst of calls leads to one table rebuild, 0.1 seconds after
		// the last call; Invoke finds the method by its name string, so ReloadTableData must keep
		// that name.
		CancelInvoke("ReloadTableData");
		Invoke("ReloadTableData", 0.1f);
	}

	private void ReloadTableData()
	{
		ItemTable.ReloadData();
	}

	public void Dismiss()
	{
		// Without a tweener nothing happens, and the object stays active.
		if (PresentationTweener == null) { return; }
		PresentationTweener.PlayReverse();
		// The handler is stored after the tween starts; the object is deactivated only once
		// PresentationTweenerDidFinish runs.
		this.presentationTweenerFinishedHandler = SetGameObjectInactive;
	}

	private void SetGameObjectInactive()
	{
		gameObject.SetActive(false);
	}

	public void PresentationTweenerDidFinish()
	{
		if (this.presentationTweenerFinishedHandler == null) { return; }
		// Cleared after running, so a second finish notification does nothing.
		this.presentationTweenerFinishedHandler();
		this.presentationTweenerFinishedHandler = null;
	}

	private void ShowAllTogglePressed(BlockSelectionShowAllUIController toggle)
	{
		EventUtilities.Notify(TogglePressed, this, toggle);
	}
	
	public void ShowOrHideUI(bool visible)
	{
		// Both targets must be assigned, otherwise neither is changed.
		if (BlocksList == null || ShowAllToggle == null) { return; }
		BlocksList.gameObject.SetActive(visible);
		ShowAllToggle.gameObject.SetActive(visible);
	}

	public void OnMenuButtonPressed()
	{
		EventUtilities.Notify(MenuButtonPressed, this);
	}

}
