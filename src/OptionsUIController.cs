/*
 * Connects the options menu root to the shared options settings. Each option change arrives with
 * an event name, which is looked up in a lazily built table to find the setter for master,
 * sound-effect, music or UI volume. Drop-down picks play the menu select sound and switch the
 * visible options category. Handlers are subscribed through the base controller's hooks when the
 * root is enabled and removed when it is disabled; a reload 0.1 seconds after enabling rebuilds
 * the option controls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class OptionsUIController : MenuViewController<OptionsUIRoot>
{
	private Dictionary<string, Action<OptionsUIRoot, UIOptionsController, string, float>> optionChangeHandlers = default(Dictionary<string, Action<OptionsUIRoot, UIOptionsController, string, float>>);
	/// <summary>
	/// Built on first access and then reused for every later change.
	/// </summary>
	public Dictionary<string, Action<OptionsUIRoot, UIOptionsController, string, float>> OptionChangeHandlers { get { return optionChangeHandlers ?? (optionChangeHandlers = LoadOptionChangeHandlers()); } }
	
	private Dictionary<string, Action<OptionsUIRoot, UIOptionsController, string, float>> LoadOptionChangeHandlers()
	{
		// Keys must match the event names sent by the option controls exactly; the lookup is
		// case-sensitive, since the dictionary uses the default string comparer.
		Dictionary<string, Action<OptionsUIRoot, UIOptionsController, string, float>> result = new Dictionary<string, Action<OptionsUIRoot, UIOptionsController, string, float>>();
		result["MasterVolume"] = MasterVolumeChanged;
		result["SoundEffects"] = SoundEffectsVolumeChanged;
		result["MusicVolume"] = MusicVolumeChanged;
		result["UIVolume"] = UIVolumeChanged;
		return result;
	}

	protected override void BeginListeningToUIEvents()
	{
		base.BeginListeningToUIEvents();
		HandleBeginListeningToUIEvents();
	}

	protected override void ReloadTableData()
	{
		UIRoot.SetupOptions();
	}

	private void HandleBeginListeningToUIEvents()
	{
		if (UIRoot == null) { return; }
		UIRoot.OptionValueChanged += UIControllerUIOptionChanged;
		UIRoot.OptionsDropDownSelectionChanged += UIControllerUIDropDownMenuChanged;
		UIRoot.SetupDropDownMenu();
	}

	private void UIControllerUIOptionChanged(OptionsUIRoot rootController, UIOptionsController optionsUIController, string eventName, float value)
	{
		Action<OptionsUIRoot, UIOptionsController, string, float> handler = default(Action<OptionsUIRoot, UIOptionsController, string, float>);
		// An event name with no entry, such as a misspelled key, is ignored without an error.
		if (!OptionChangeHandlers.TryGetValue(eventName, out handler)) { return; }
		handler(rootController, optionsUIController, eventName, value);
	}

	private void MasterVolumeChanged(OptionsUIRoot rootController, UIOptionsController optionsUIController, string eventName, float value)
	{
		OptionsController optsController = OptionsController.SharedController;
		// The value is stored as given, with no range check here; for example, 0.5 sets
		// MasterVolume to 0.5.
		optsController.Options.MasterVolume = value;
	}
	private void SoundEffectsVolumeChanged(OptionsUIRoot rootController, UIOptionsController optionsUIController, string eventName, float value)
	{
		OptionsController optsController = OptionsController.SharedController;
		optsController.Options.SoundEffectsVolume = value;
	}
	private void MusicVolumeChanged(OptionsUIRoot rootController, UIOptionsController optionsUIController, string eventName, float value)
	{
		OptionsController optsController = OptionsController.SharedController;
		optsController.Options.MusicVolume = value;
	}

	private void UIVolumeChanged(OptionsUIRoot rootController, UIOptionsController optionsUIController, string eventName, float value)
	{
		OptionsController optsController = OptionsController.SharedController;
		optsController.Options.UIVolume = value;
	}

	private void UIControllerUIDropDownMenuChanged(OptionsUIRoot controller, int index)
	{
		// The sound plays before the category switch, on every drop-down change.
		MusicController.SharedController.PlayMenuSelectSFX();
		UIRoot.SetOptionsCategory(index);
	}



	protected override void EndListeningToUIEvents()
	{
		base.EndListeningToUIEvents();
		HandleEndListeningToUIEvents();
	}

	private void HandleEndListeningToUIEvents()
	{
		if (UIRoot == null) { return; }
		UIRoot.OptionValueChanged -= UIControllerUIOptionChanged;
		UIRoot.OptionsDropDownSelectionChanged -= UIControllerUIDropDownMenuChanged;
	}
}
