/*
 * Drives the collection menu. When its root is enabled, it subscribes to the root's drop-down. A
 * reload or a drop-down pick then makes the chosen page reload its items and become the only
 * visible page.
 */
using UnityEngine;

public class ArchiveUIController : MenuViewController<ArchiveUIRoot>
{

	protected override void BeginListeningToUIEvents()
	{
		base.BeginListeningToUIEvents();
		HandleBeginListeningToUIEvents();
	}

	protected override void ReloadTableData()
	{
		SelectCategoryItems(UIRoot.PageSelected);
	}

	private void HandleBeginListeningToUIEvents()
	{
		if (UIRoot == null) { return; }
		UIRoot.DropDownSelectionChanged += UIControllerUIDropDownMenuChanged;
		UIRoot.SetupDropDownMenu();
	}

	/// <summary>
	/// Stores the index first, because SetDropDownCategory reads PageSelected to decide which page
	/// to show; an index outside Pages throws.
	/// </summary>
	public void SelectCategoryItems(int index)
	{
		UIRoot.PageSelected = index;
		UIRoot.Pages[index].ReloadItems();
		UIRoot.SetDropDownCategory();
	}

	private void UIControllerUIDropDownMenuChanged(DropDownUIRoot controller, int index)
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		SelectCategoryItems(index);
	}

	protected override void EndListeningToUIEvents()
	{
		base.EndListeningToUIEvents();
		HandleEndListeningToUIEvents();
	}

	private void HandleEndListeningToUIEvents()
	{
		if (UIRoot == null) { return; }
		UIRoot.DropDownSelectionChanged -= UIControllerUIDropDownMenuChanged;
	}

}
