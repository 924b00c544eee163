/*
 * Persistent singleton that owns a music source and a UI sound source and applies the player's
 * volume options to them and to every other AudioSource it tracks. It subscribes to the options'
 * update event on Awake and reapplies settings each time that event fires. After each scene load
 * it finds the scene's audio sources again, applies sound-effect volume to them, and starts the
 * background music configured for that scene. Menu and battle sounds are fetched by name from
 * AudioClipWrapper and played as one-shots on the UI source.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicController : MonoBehaviour {

	public const string SharedControllerPrefabName = "Music Controller";

	/// <summary>
	/// Set when the shared instance is destroyed, so that SharedController stops loading a
	/// replacement afterwards.
	/// </summary>
	private static bool singletonCreationDisabled;
	private static MusicController sharedController;
	
	[SerializeField]
	private string menuSelectClipName;
	[SerializeField]
	private string menuCancelClipName;
	[SerializeField]
	private string battleVictoryClipName;
	[SerializeField]
	private string battleDefeatClipName;

	[SerializeField]
	private AudioSource musicSource;
	[SerializeField]
	private AudioSource uiSource;

	private List<AudioSource> audioSources;
	
	public static MusicController SharedController {
		get {
			if (!IsSharedControllerCreated && !singletonCreationDisabled) {
				sharedController = SingletonUtility.LoadSingleton<MusicController>(SharedControllerPrefabName);
			}
			return sharedController;
		}
	}

	public static bool IsSharedControllerCreated {
		get { return sharedController != null; }
	}

	public string MenuSelectClipName {
		get { return menuSelectClipName; }
	}

	public string MenuCancelClipName {
		get { return menuCancelClipName; }
	}

	public string BattleVictoryClipName {
		get { return battleVictoryClipName; }
	}

	public string BattleDefeatClipName {
		get { return battleDefeatClipName; }
	}

	public AudioSource MusicSource {
		get {
			return musicSource;
		}
		set {
			musicSource = value;
		}
	}

	public AudioSource UISource {
		get {
			return uiSource;
		}
		set {
			uiSource = value;
		}
	}

	public List<AudioSource> AudioSources {
		get {
			return audioSources ?? (audioSources = new List<AudioSource>());
		}
	}

	private OptionsController OptionsController {
		get { return OptionsController.SharedController; }
	}

	/// <summary>
	/// Survives scene loads. Music settings are applied before subscribing, so the music source
	/// starts at the current volume and begins playing if it is not already.
	/// </summary>
	public void Awake() {
		DontDestroyOnLoad(gameObject);

		MusicSettingsChanged(OptionsController);
		BeginListeningToOptionsEvents();
	}

	private void BeginListeningToOptionsEvents() {
		OptionsController.OptionsUpdated += OptionsVolumeLevelsChanged;
	}

	private void OptionsVolumeLevelsChanged(OptionsController options) {
		MusicSettingsChanged(options);
		SoundEffectsSettingsChanged(options);
	}

	public void MusicSettingsChanged (OptionsController options) {
		if (options == null) {
			return;
		}

		// Zero volume also mutes. The source is started whenever it is not playing, so a clip that
		// PlayMusic assigned while music volume was zero begins here once the settings change.
		MusicSource.volume = options.MusicVolumeLevelActual;
		MusicSource.mute = options.MusicVolumeLevelActual == 0;

		if (!MusicSource.isPlaying) {
			MusicSource.Play();
		}
	}

	public void SoundEffectsSettingsChanged(OptionsController options) {
		if (options == null) {
			return;
		}

		UISource.volume = options.UIVolumeLevelActual;
		UISource.mute = options.UIVolumeLevelActual == 0;

		foreach (AudioSource audioSource in AudioSources) {
			if (audioSource == null) {
				continue;
			}
			SetAudioSource(audioSource);
		}
	}

	/// <summary>
	/// Unity message run after a scene loads. The old list is cleared first because the previous
	/// scene's sources are gone, then the new scene is scanned and its music started.
	/// </summary>
	public void OnLevelWasLoaded() {
		RemoveAllAudioSources();
		FindAudioSources();

		// play appropriate music for scene
		PlayLevelMusic();
	}

	private void RemoveAllAudioSources() {
		AudioSources.Clear();
	}

	private void FindAudioSources() {
		Object[] objects = FindObjectsOfType(typeof(AudioSource));
		if (objects == null) {
			return;
		}
		// The music and UI sources are skipped, since MusicSettingsChanged and
		// SoundEffectsSettingsChanged set them from their own levels.
		foreach (object obj in objects) {
			AudioSource audioSource;
			if ((audioSource = obj as AudioSource) == null || 
			    audioSource == MusicSource || audioSource == UISource) {
				continue;
			}
			AudioSources.Add(audioSource);
		}
		SoundEffectsSettingsChanged(OptionsController);
	}

	private void PlayLevelMusic() {
		string levelName = Application.loadedLevelName;
		// Every config whose name matches calls PlayMusic; a scene without a config leaves the
		// current music as it is.
		foreach (SceneConfig sceneConfig in AppController.SharedController.SceneConfigs) {
			if (sceneConfig.Name == levelName) {
				PlayMusic(sceneConfig.BackgroundMusic);
			}
		}
	}

	public void OnDestroy () {
		EndListeningToOptionsEvents();

		// Only the registered shared instance disables recreation; destroying any other copy
		// clears the flag.
		singletonCreationDisabled = (this == sharedController);
	}

	private void EndListeningToOptionsEvents() {
		if (!OptionsController.IsSharedCoordinatorCreated) {
			return;
		}
		if (OptionsController.IsSharedCoordinatorCreated) {
			OptionsController.OptionsUpdated -= OptionsVolumeLevelsChanged;
		}
	}

	public void PlayMusic(AudioClip clip) {
		PlayMusic(clip, 0);
	}
	
	public void PlayMusic(AudioClip clip, float delay) {
		if (clip == null || delay < 0) {
			return;
		}
		// A request for the clip already playing is ignored, so moving between scenes that share
		// music does not restart it.
		if (MusicSource.isPlaying && MusicSource.clip == clip) {
			return;
		}
		MusicSource.clip = clip;

		// With music volume at zero the clip is stored but not started; MusicSettingsChanged plays
		// it later.
		if (OptionsController.Options.MusicVolume == 0f) {
			return;
		}

		MusicSource.PlayDelayed(delay);
	}
	
	public void PlayOneShotSFX(AudioClip clip) {
		if (OptionsController.Options.SoundEffectsVolume == 0f || clip == null) {
			return;
		}

		UISource.PlayOneShot(clip);
	}

	public void AddAudioSource(AudioSource audioSource) {
		if (audioSource == null) {
			return;
		}

		AudioSources.Add(audioSource);
		SetAudioSource(audioSource);
	}

	/// <summary>
	/// Volume comes from the sound-effect level, while the mute test reads the raw option value.
	/// </summary>
	private void SetAudioSource(AudioSource audioSource) {
		audioSource.volume = OptionsController.SoundEffectsVolumeLevelActual;
		audioSource.mute = OptionsController.Options.SoundEffectsVolume == 0.0f;
	}

	public void RemoveAudioSource(AudioSource audioSource) {
		if (audioSource == null) {
			return;
		}

		AudioSources.Remove(audioSource);
	}

	public void PlayMenuSelectSFX() {
		// IsInvoking is true while any Invoke on this component is pending, so repeated presses
		// within the 0.1 second delay play the select sound once.
		if (IsInvoking()) {
			return;
		}
		Invoke("PlaySelectSFX", 0.1f);
	}

	private void PlaySelectSFX() {
		AudioClip audioClip = AudioClipWrapper.MainWrapper.GetAudioClip(MenuSelectClipName);
		PlayOneShotSFX(audioClip);
	}

	public void PlayMenuCancelSFX() {
		AudioClip audioClip = AudioClipWrapper.MainWrapper.GetAudioClip(MenuCancelClipName);
		PlayOneShotSFX(audioClip);
	}
	
	public void PlayBattleVictoryMusic() {
		AudioClip audioClip = AudioClipWrapper.MainWrapper.GetAudioClip(BattleVictoryClipName);
		PlayOneShotSFX(audioClip);
	}

	public void PlayBattleDefeatMusic() {
		AudioClip audioClip = AudioClipWrapper.MainWrapper.GetAudioClip(BattleDefeatClipName);
		PlayOneShotSFX(audioClip);
	}

}
