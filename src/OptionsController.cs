using UnityEngine;
using System;

/**
 * Options controller is a singlton that handles saving and restoring the options form the device.
 * This should be the only object accessing the options store, so that all features that need to use
 * options can get, set or restore the options from a single point.
 *
 * When the options model reports a change, the controller sends the OptionsUpdated event and
 * saves the options.
 *
 * This object is a singleton because there can only be one user profile in this app. It is not created
 * in any particular scene, but instead, every scene creates it on demand as shown:
 *
 *     OptionsController.SharedController.Options.[attribute];
 * 
 */
public class OptionsController : MonoBehaviour
{
	#region OptionsController Prefab

	public const string PrefabName = "Options Controller";
	public const string OptionsPlayerPrefsKey = "Options";

	#endregion

	#region Local Properties

	private static OptionsController sharedController;

	private static bool singletonCreationDisabled;

	private Options options;

	#endregion

	#region Events

	public event Action<OptionsController> OptionsUpdated;

	#endregion

	#region Singleton Accessors

	public static OptionsController SharedController
	{
		get
		{
			if (!IsSharedCoordinatorCreated && !singletonCreationDisabled)
			{
				sharedController = SingletonUtility.LoadSingleton<OptionsController> (PrefabName);
			}

			return sharedController;
		}
	}

	public static bool IsSharedCoordinatorCreated
	{
		get
		{
			return sharedController != null;
		}
	}

	private void DisableInstanceCreationIfNeeded ()
	{
		// Once the singleton is destroyed, for example on quit, it is not recreated; new instances
		// are only created while no singleton has been destroyed.
		singletonCreationDisabled = (this == sharedController);
	}

	public void OnDestroy ()
	{
		DisableInstanceCreationIfNeeded();
	}

	#endregion

	#region Options Object

	/**
	 * The Options object holds the properties that get serialized by the OptionsController singleton. This object is lazy loaded.
	 */
	public Options Options
	{
		get
		{
			return options ?? (options = LoadOptions());
		}
	}

	public float SoundEffectsVolumeLevelActual
	{
		get
		{
			// Effective level is master times channel, for example 1.0 × 0.5 = 0.5.
			return Options.MasterVolume * Options.SoundEffectsVolume;
		}
	}

	public float MusicVolumeLevelActual
	{
		get
		{
			return Options.MasterVolume * Options.MusicVolume;
		}
	}

	public float UIVolumeLevelActual
	{
		get
		{
			return Options.MasterVolume * Options.UIVolume;
		}
	}

	#endregion

	#region Loading / Saving

	private Options LoadOptions ()
	{
		PlayerPrefsJSONSerializer serializer = new PlayerPrefsJSONSerializer (OptionsPlayerPrefsKey);
		OptionsJSONAdapter adapter = new OptionsJSONAdapter();
		Options loadedOptions = adapter.GetModel (serializer.Deserialize());

		// Defaults used when nothing is saved or the stored data cannot be read.
		if (loadedOptions == null)
		{
			loadedOptions = new Options();
			loadedOptions.MasterVolume = 1.0f;
			loadedOptions.SoundEffectsVolume = 1.0f;
			loadedOptions.MusicVolume = 0.5f;
			loadedOptions.UIVolume = 0.5f;
		}

		// Subscribe after the defaults are set so they do not trigger a save. The defaults are
		// only written after the first real change.
		loadedOptions.Changed += OptionsChanged;

		return loadedOptions;
	}

	private void OptionsChanged (Options options)
	{
		// Ignores changes from any Options instance other than the one this controller holds.
		if ((options == null) || !options.Equals (Options))
		{
			return;
		}

		EventUtilities.Notify<OptionsController> (OptionsUpdated, this);

		Save();
	}

	private void Save ()
	{
		// Cancelling the pending call restarts the 0.1 second delay, so a burst of changes is
		// saved once.
		CancelInvoke ("HandleSave");

		Invoke ("HandleSave", 0.1f);
	}

	/**
	 * Every time an option changes, the controller saves the options to
	 * the device after a short delay, so that several changes in a row
	 * are saved only once.
	 */
	private void HandleSave ()
	{
		OptionsJSONAdapter adapter = new OptionsJSONAdapter();
		PlayerPrefsJSONSerializer serializer = new PlayerPrefsJSONSerializer (OptionsPlayerPrefsKey);

		serializer.Serialize (adapter.GetRepresentation (Options));
	}

	#endregion
}
