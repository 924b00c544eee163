/*
 * Drives the audio options and checks that slider changes reach the music controller, the options
 * saved in PlayerPrefs and the OptionsUpdated event. ShowOptions rebuilds the world with options,
 * music, a clip map and the options view, then activates the view and runs two frames before any
 * slider is touched. The Audio property treats the first options menu controller as the audio one.
 * The last test instead loads the first scene and waits for the main menu. It then checks that
 * each scene's configured background music is assigned and that playback follows the music volume.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AudioOptionsTests
{
	/// <summary>
	/// These fields are filled inside the build callback and read by the tests afterwards, so a
	/// builder must run first.
	/// </summary>
	private MusicController music;
	private Dictionary<string, AudioClip> clips;
	private OptionsUIRoot view;

	private AudioOptionsUIController Audio
	{
		// The cast relies on index 0 holding the audio controller; the drop-down test shows the
		// credits at index 1.
		get { return (AudioOptionsUIController)view.OptionsMenuControllers[0]; }
	}

	/// <summary>The menu's options, music and clip wrapper, and the Options view shown by the tab bar.</summary>
	private void ShowOptions ()
	{
		World.Reset ();
		EngineHost.Build (() =>
		{
			MenuScene.Options ();
			music = MenuScene.Music ();
			clips = MenuScene.Clips (MenuScene.SelectClip, MenuScene.CancelClip);
			view = MenuScene.OptionsView ();
		});
		// The view is activated only after the build, and two frames pass before the tests read
		// its sliders.
		view.gameObject.SetActive (true);
		EngineHost.RunFrames (2);
	}

	[Fact]
	public void TheMusicSliderSetsTheMusicVolumeAndSavesItAndMasterZeroMutes ()
	{
		ShowOptions ();
		// The slider starts at 0.5.
		Assert.Equal (0.5f, Audio.MusicSoundSlider.value);

		Audio.MusicSoundSlider.value = 0.8f;
		// The change handler is called by hand after setting the value, as the slider's callback
		// would do.
		Audio.MusicVolumeSliderChanged ();
		EngineHost.RunFrames (2);

		// The volume is compared to 3 decimal places because it is a float.
		Assert.Equal (0.8f, music.MusicSource.volume, 3);
		Assert.False (music.MusicSource.mute);
		// This reads back what OptionsController wrote to PlayerPrefs through the same JSON
		// adapter, showing that the change was saved.
		Options saved = new OptionsJSONAdapter ().GetModel (new JSONObject (PlayerPrefs.GetString (OptionsController.OptionsPlayerPrefsKey)));
		Assert.Equal (0.8f, saved.MusicVolume, 3);

		// A master volume of zero mutes both the music source and the UI source.
		Audio.MasterSoundSlider.value = 0f;
		Audio.MasterVolumeSliderChanged ();

		Assert.True (music.MusicSource.mute);
		Assert.True (music.UISource.mute);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ASliderChangeIsAppliedOnceAfterTheViewIsShownAgain ()
	{
		ShowOptions ();
		// Hiding and reshowing the view is the case under test: one slider change must raise
		// OptionsUpdated once, not once per showing.
		view.gameObject.SetActive (false);
		view.gameObject.SetActive (true);
		EngineHost.RunFrames (2);
		int updates = 0;
		// The handler is subscribed after the reshow, so only updates from the slider change are
		// counted.
		OptionsController.SharedController.OptionsUpdated += options => updates++;

		Audio.MusicSoundSlider.value = 0.3f;
		Audio.MusicVolumeSliderChanged ();

		Assert.Equal (1, updates);
	}

	[Fact]
	public void TheDropDownShowsTheCreditsWithTheMenuSounds ()
	{
		ShowOptions ();
		IconLabelDropDownCellUIController[] cells = view.DropDownOptions.GetComponentsInChildren<IconLabelDropDownCellUIController> (true);

		// Opening the drop-down and pressing the second cell each play the select clip, giving the
		// two select one-shots before the cancel played directly below.
		view.DropDownOptions.DropDownButtonPressed ();
		EngineHost.RunFrames (2);
		cells[1].ButtonWasPressed ();
		EngineHost.RunFrames (2);
		music.PlayMenuCancelSFX ();

		// The credits controller at index 1 replaces the audio one.
		Assert.False (view.OptionsMenuControllers[0].gameObject.activeSelf);
		Assert.True (view.OptionsMenuControllers[1].gameObject.activeSelf);
		Assert.Equal (new[] { clips[MenuScene.SelectClip], clips[MenuScene.SelectClip], clips[MenuScene.CancelClip] }, music.UISource.OneShots);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void EachSceneStartsItsOwnMusicOnceTheMusicVolumeAllowsIt ()
	{
		World.Reset ();
		EngineHost.Build (() =>
		{
			MenuScene.Options ();
			music = MenuScene.Music ();
		});
		// The first scene and a do-nothing Play scene are registered under its Scenes index, so
		// LoadLevel can reach both.
		FirstScene.Register ();
		EngineHost.RegisterScene ("Play", (int)SceneConfig.Scenes.Play, () => { });
		Application.LoadLevel (FirstScene.Name);
		// The test allows up to 100 frames for the first scene to hand over to the main menu.
		EngineHost.RunUntil (() => Application.loadedLevelName == "MainMenu", 100);
		// The scenes' music, as the App Controller's configs hold it.
		var menuMusic = new AudioClip ();
		var battleMusic = new AudioClip ();
		// The configs are fetched only once the menu has loaded, when AppController exists.
		AppController.SharedController.GetSceneConfig (SceneConfig.Scenes.MainMenu).Set ("backgroundMusic", menuMusic);
		AppController.SharedController.GetSceneConfig (SceneConfig.Scenes.Play).Set ("backgroundMusic", battleMusic);
		// With the volume at zero before Play loads, the clip must be assigned but not playing.
		OptionsController.SharedController.Options.MusicVolume = 0f;

		Application.LoadLevel ("Play");
		EngineHost.RunFrames (1);
		Assert.Same (battleMusic, music.MusicSource.clip);
		Assert.False (music.MusicSource.isPlaying);

		// Raising the volume starts playback with no frame run in between.
		OptionsController.SharedController.Options.MusicVolume = 0.5f;
		Assert.True (music.MusicSource.isPlaying);
		Assert.Empty (EngineHost.Exceptions);
	}
}
