/*
 * Serializable model of four volume levels that raises change events on every write. Each setter
 * stores the value, then fires its own per-property event followed by the shared Changed event.
 * Listeners can therefore watch one setting or all of them.
 */
using UnityEngine;
using System;

[Serializable]
public class Options
{
	#region Properties

	[SerializeField]
	private float masterVolume;

	[SerializeField]
	private float soundEffectsVolume;

	[SerializeField]
	private float musicVolume;

	[SerializeField]
	private float uiVolume;

	#endregion

	#region Events

	public event Action<Options> MasterVolumeChanged;
	public event Action<Options> SoundEffectsVolumeChanged;
	public event Action<Options> MusicVolumeChanged;
	public event Action<Options> UIVolumeChanged;
	public event Action<Options> Changed;

	#endregion

	#region Accessors

	/// <summary>
	/// No range is enforced, so any float is stored as given. Setting the same value again still
	/// fires both events.
	/// </summary>
	public float MasterVolume
	{
		get
		{
			return masterVolume;
		}
		set
		{
			masterVolume = value;
			NotifyChange (MasterVolumeChanged);
		}
	}

	public float SoundEffectsVolume
	{
		get
		{
			return soundEffectsVolume;
		}
		set
		{
			soundEffectsVolume = value;
			NotifyChange (SoundEffectsVolumeChanged);
		}
	}

	public float MusicVolume
	{
		get
		{
			return musicVolume;
		}
		set
		{
			musicVolume = value;
			NotifyChange (MusicVolumeChanged);
		}
	}

	public float UIVolume
	{
		get
		{
			return uiVolume;
		}
		set
		{
			uiVolume = value;
			NotifyChange (UIVolumeChanged);
		}
	}

	#endregion

	#region Notifications

	/// <summary>
	/// Order is fixed: the specific event runs before Changed, so a Changed listener sees the
	/// specific listeners' effects.
	/// </summary>
	private void NotifyChange (Action<Options> changeEvent)
	{
		EventUtilities.Notify<Options> (changeEvent, this);
		EventUtilities.Notify<Options> (Changed, this);
	}

	#endregion
}
