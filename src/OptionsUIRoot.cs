/*
 * Manages a set of option controls and a drop-down that picks which one is visible. Changes from
 * any option control are re-raised as one event carrying this root, the control, the event name
 * and the value. Drop-down picks are re-raised with the chosen index. One control is shown at a
 * time: the chosen one is activated and faded in, and the rest are deactivated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionsUIRoot : MenuViewRoot
{
	[SerializeField] List<UIOptionsController> optionsMenuControllers = default;
	[SerializeField] IconLabelDropDownUIController dropDownOptions = default;
	
	public override MenuViewSet View { get { return MenuViewSet.Options; } }

	public List<UIOptionsController> OptionsMenuControllers { get { return optionsMenuControllers; } }
	public IconLabelDropDownUIController DropDownOptions { get { return dropDownOptions; } }

	public event Action<OptionsUIRoot, UIOptionsController, string, float> OptionValueChanged = default;
	public event Action<OptionsUIRoot, int> OptionsDropDownSelectionChanged;

	public override void OnEnable()
	{
		base.OnEnable();
		DropDownOptions.DropDownSelectionChanged += OptionsDropDownSelectionWasChanged;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		DropDownOptions.DropDownSelectionChanged -= OptionsDropDownSelectionWasChanged;
	}

	/// <summary>
	/// Runs on every enable; the handler is removed before it is added, so each option controller
	/// keeps one.
	/// </summary>
	public void SetupOptions()
	{
		foreach (UIOptionsController uioController in OptionsMenuControllers)
		{
			uioController.OptionChanged -= OptionWasChanged;
			uioController.OptionChanged += OptionWasChanged;
			uioController.SetupUI();
		}
	}

	public void SetupDropDownMenu()
	{
		if (DropDownOptions == null) { return; }
		DropDownOptions.ReloadData();
		// The drop-down's selected index must be a valid index into OptionsMenuControllers; only
		// that control is activated here.
		OptionsMenuControllers[DropDownOptions.SelectedIndex].gameObject.SetActive(true);
	}

	public void SetOptionsCategory(int index)
	{
		for (int i = 0; i < OptionsMenuControllers.Count; i++)
		{
			// Every option control needs a TweenAlpha component; for index 1 of three, control 1
			// fades in and controls 0 and 2 are deactivated.
			TweenAlpha alpha = OptionsMenuControllers[i].GetComponent<TweenAlpha>();
			if (index == i)
			{
				OptionsMenuControllers[i].gameObject.SetActive(true);
				alpha.ResetToBeginning();
				alpha.PlayForward();
			}
			else
			{
				OptionsMenuControllers[i].gameObject.SetActive(false);
			}
		}
	}

	public void OptionsDropDownSelectionWasChanged(IconLabelDropDownUIController controller, int index)
	{
		EventUtilities.Notify(OptionsDropDownSelectionChanged, this, index);
	}

	public void OptionWasChanged(UIOptionsController controller, string eventName, float value)
	{
		EventUtilities.Notify(OptionValueChanged, this, controller, eventName, value);
	}
}
