using UnityEngine;

/// <summary>
/// Audio options user interface controller.
/// A class that controls the behaviours expected to be offered by an view on screen audio options.
/// </summary>
public class AudioOptionsUIController : UIOptionsController
{
	/// <summary>
	/// Master volume option name.
	/// </summary>
	public const string MasterVolumeOptionName = "MasterVolume";
	
	/// <summary>
	/// Sound effects option name.
	/// </summary>
	public const string SoundEffectsOptionName = "SoundEffects";
	
	/// <summary>
	/// Music volume option name.
	/// </summary>
	public const string MusicVolumeOptionName = "MusicVolume";
	
	/// <summary>
	/// User interface sound volume option name.
	/// </summary>
	public const string UIVolumeOptionName = "UIVolume";
	
	[SerializeField]
	private UISlider masterSoundSlider;
	
	/// <summary>
	/// Gets the master sound slider.
	/// </summary>
	/// <value>The master sound slider.</value>
	public UISlider MasterSoundSlider
	{
		get { return masterSoundSlider; }
	}
	
	[SerializeField]
	private UISlider soundEffectsSoundSlider;

	/// <summary>
	/// Gets the sound effects sound slider.
	/// </summary>
	/// <value>The sound effects sound slider.</value>
	public UISlider SoundEffectsSoundSlider
	{
		get { return soundEffectsSoundSlider; }
	}

	[SerializeField]
	private UISlider musicSoundSlider;

	/// <summary>
	/// Gets the music sound slider.
	/// </summary>
	/// <value>The music sound slider.</value>
	public UISlider MusicSoundSlider
	{
		get { return musicSoundSlider; }
	}

	[SerializeField]
	private UISlider uiSoundSlider;

	/// <summary>
	/// Gets the user interface sound slider.
	/// </summary>
	/// <value>The user interface sound slider.</value>
	public UISlider UISoundSlider
	{
		get { return uiSoundSlider; }
	}
	
	/// <summary>
	/// Updates user interface elements based on current volume settings.
	/// </summary>
	public override void SetupUI()
	{
		// Sliders are set from the stored options. Their change callbacks may then report those
		// same values back through NotifyOptionChanged.
		OptionsController controller = OptionsController.SharedController;
		MasterSoundSlider.value = controller.Options.MasterVolume;
		SoundEffectsSoundSlider.value = controller.Options.SoundEffectsVolume;
		MusicSoundSlider.value = controller.Options.MusicVolume;
		UISoundSlider.value = controller.Options.UIVolume;
	}
	
	/// <summary>
	/// Master volume slider changed.
	/// </summary>
	public void MasterVolumeSliderChanged()
	{
		NotifyOptionChanged(MasterVolumeOptionName, MasterSoundSlider.value);
	}
	
	/// <summary>
	/// Sound volume slider changed.
	/// </summary>
	public void SoundEffectsVolumeSliderChanged()
	{
		NotifyOptionChanged(SoundEffectsOptionName, SoundEffectsSoundSlider.value);
	}

	/// <summary>
	/// Music volume slider changed.
	/// </summary>
	public void MusicVolumeSliderChanged()
	{
		NotifyOptionChanged(MusicVolumeOptionName, MusicSoundSlider.value);
	}

	/// <summary>
	/// User interface volume slider changed.
	/// </summary>
	public void UIVolumeSliderChanged()
	{
		NotifyOptionChanged(UIVolumeOptionName, UISoundSlider.value);
	}
	
	#region Unity's inspector callback methods
	
	/// <summary>
	/// Called when object becomes enabled and active.
	/// </summary>
	public void OnEnable()
	{
		// The sound plays once when a drag ends, not on each value change during the drag.
		MasterSoundSlider.onDragFinished += PlaySFX;
		SoundEffectsSoundSlider.onDragFinished += PlaySFX;
		MusicSoundSlider.onDragFinished += PlaySFX;
		UISoundSlider.onDragFinished += PlaySFX;
	}
	
	/// <summary>
	/// Called when object becomes disabled and inactive.
	/// </summary>
	public void OnDisable()
	{
		// Each handler added in OnEnable is removed here, so re-enabling does not play the sound
		// twice.
		MasterSoundSlider.onDragFinished -= PlaySFX;
		SoundEffectsSoundSlider.onDragFinished -= PlaySFX;
		MusicSoundSlider.onDragFinished -= PlaySFX;
		UISoundSlider.onDragFinished -= PlaySFX;
	}
	
	#endregion

	private void PlaySFX()
	{
		MusicController.SharedController.PlayMenuSelectSFX();
	}
}
