/*
 * Drop-down built from a serialized list of DropDownItem entries. Each cell gets its entry by
 * index and is subscribed for presses. A press that changes the selection updates the header icon
 * and label and raises DropDownSelectionChanged with the new index. Every press, whether or not it
 * changes the selection, then toggles the menu open or closed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IconLabelDropDownUIController : UIDropDownController<IconLabelDropDownCellUIController>
{
	public event Action<IconLabelDropDownUIController, int> DropDownSelectionChanged;
	
	[SerializeField]
	private List<DropDownItem> dropDownItems =null;
	public List<DropDownItem> DropDownItems
	{
		get
		{
			return dropDownItems;
		}	
	}
	public override int NumberOfItems
	{
		get
		{
			// Falls back to the base count when no list is serialized.
			if(DropDownItems == null)
			{
				return base.NumberOfItems;
			}
		
			return DropDownItems.Count;
		}
	}

	public override void SetupCell (IconLabelDropDownCellUIController itemController, int index)
	{
		base.SetupCell (itemController, index);
		SetupCellData(itemController, index);
	}

	private void SetupCellData (IconLabelDropDownCellUIController itemController, int index)
	{
		// Cells past the end of the list get no data and no press handler.
		if (itemController == null || index >= DropDownItems.Count)
		{
			return;	
		}
		
		itemController.Table = this;
		itemController.Item = DropDownItems[index];
		
		itemController.Pressed += OnItemControllerPressed;
	}

	public override void UpdateDropDownMenu()
	{
		// The state is flipped first, so the tween below plays toward the new state: Play(true)
		// when opening and Play(false) when closing.
		IsExtended = !IsExtended;
		
		TweenAlpha tween = Grid.GetComponent<TweenAlpha>();
		tween.PlayForward();
		tween.ResetToBeginning();
		tween.Play(IsExtended);
		
		foreach (IconLabelDropDownCellUIController item in Items)
		{
			bool isSelected = SelectedIndex == item.Index;
			item.SetupSelected(isSelected);
			
			// Each cell's active state is flipped rather than set from IsExtended. Cells therefore
			// stay in step with the menu only if they start hidden while it is closed.
			item.gameObject.SetActive(!item.gameObject.activeInHierarchy);
		}
		
		// Lays the grid out again after cells were shown or hidden.
		Grid.Reposition();
	}

	public override void ReloadData ()
	{
		base.ReloadData ();
		
		// Expects SelectedIndex to be a valid cell index after the base reload. The selected cell
		// is highlighted, and its icon and title are copied to the header.
		Items[SelectedIndex].SetupSelected(true);
		if (!string.IsNullOrEmpty(Items[SelectedIndex].Item.SpriteName) && DropDownIcon != null)
		{
			DropDownIcon.spriteName = Items[SelectedIndex].Item.SpriteName;
		}
		DropDownLabel.text = Localization.Get(Items[SelectedIndex].Item.Title);
	}

	private void OnItemControllerPressed (UIDropDownCellController item)
	{
		if (item == null)
		{
			return;
		}

		// Pressing the already selected cell skips the header update and the event, but the menu
		// still toggles below.
		if(SelectedIndex != item.Index)
		{
			SelectedIndex = item.Index;
			if (!string.IsNullOrEmpty(item.Item.SpriteName) && DropDownIcon != null)
			{
				DropDownIcon.spriteName = item.Item.SpriteName;
			}
			DropDownLabel.text = Localization.Get(item.Item.Title);

			
			if (DropDownSelectionChanged != null)
			{
				DropDownSelectionChanged(this, SelectedIndex);
			}
		}
		
		UpdateDropDownMenu ();
	}
}
