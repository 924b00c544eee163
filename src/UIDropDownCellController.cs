/*
 * Base cell for a drop-down list. Assigning Item calls the overridable SetupUI, and
 * ButtonWasPressed raises Pressed with this cell.
 */
using System;
using UnityEngine;

public class UIDropDownCellController : MonoBehaviour {

	private DropDownItem item;

	public event Action<UIDropDownCellController> Pressed;

	public IconLabelDropDownUIController Table { get; set; }

	public int Index {
		get {
			// Returns -1 when no item is assigned.
			return (Item == null) ? -1 : Item.Index;
		}
	}

	public DropDownItem Item {
		get {
			return item;
		}
		set {
			item = value;
			SetupUI();
		}
	}

	public virtual void SetupUI( ) {
		return;
	}

	public virtual void SetupSelected(bool isActive) {
		return;
	}

	//INTERFACE

	public void ButtonWasPressed( ) {
		EventUtilities.Notify(Pressed, this);
	}
}
