/*
 * Holds a list of pages and an icon-label drop-down, and forwards drop-down picks as its own event
 * with the chosen index. The selected page index is stored here. It is used both to reload data
 * into that page and to pick which page stays visible, fading it in while every other page is
 * deactivated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DropDownUIRoot : MenuViewRoot
{
	[SerializeField] private List<UIPageController> pages = default;
	[SerializeField] private IconLabelDropDownUIController dropDownOptions = default;

	int pageSelected = 0;

	public event Action<DropDownUIRoot, int> DropDownSelectionChanged;

	public List<UIPageController> Pages { get { return pages; } }
	public IconLabelDropDownUIController DropDownOptions { get { return dropDownOptions; } }

	public int PageSelected
	{
		get { return pageSelected; }
		set { pageSelected = value; }
	}

	public override void OnEnable()
	{
		base.OnEnable();
		DropDownOptions.DropDownSelectionChanged += DropDownSelectionWasChanged;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		DropDownOptions.DropDownSelectionChanged -= DropDownSelectionWasChanged;
	}

	public void ReloadItemsData(List<StoreItemConfig> items)
	{
		if (items == null || this.Pages == null) { return; }
		// PageSelected must be a valid index into Pages; the page is reloaded before visibility is
		// refreshed.
		Pages[PageSelected].ReloadData(items);
		SetDropDownCategory();
	}

	public void ReloadItemsData(List<BlockArchiveItem> items)
	{
		if (items == null || this.Pages == null) { return; }
		Pages[PageSelected].ReloadData(items);
		SetDropDownCategory();
	}

	public void SetupDropDownMenu()
	{
		if (DropDownOptions == null) { return; }
		DropDownOptions.ReloadData();
		// Activates only the drop-down's current page; other pages keep their state until
		// SetDropDownCategory runs.
		Pages[DropDownOptions.SelectedIndex].gameObject.SetActive(true);
	}

	public void SetDropDownCategory()
	{
		for (int i = 0; i < Pages.Count; i++)
		{
			// Each page needs a TweenAlpha component, since the selected page's fade is restarted
			// from its beginning.
			TweenAlpha alpha = Pages[i].GetComponent<TweenAlpha>();
			if (PageSelected == i)
			{
				Pages[i].gameObject.SetActive(true);
				alpha.ResetToBeginning();
				alpha.PlayForward();
			}
			else
			{
				Pages[i].gameObject.SetActive(false);
			}
		}
	}

	public void DropDownSelectionWasChanged(IconLabelDropDownUIController controller, int index)
	{
		EventUtilities.Notify(DropDownSelectionChanged, this, index);
	}
}
