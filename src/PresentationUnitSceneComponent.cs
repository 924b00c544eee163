/*
 * Registers its AudioSource with the shared MusicController for its whole lifetime and plays its
 * one configured sound effect on request.
 */
using System.Collections.Generic;

using UnityEngine;

public class PresentationUnitSceneComponent : MonoBehaviour
{
	[SerializeField]
	List<CharacterSceneAnimation> characterAnimations;

	[SerializeField]
	AudioSource audioSource;

	[SerializeField]
	SoundEffectConfig soundEffect;

	public List<CharacterSceneAnimation> CharacterAnimations { get { return characterAnimations; } }
	public AudioSource AudioSource { get { return audioSource; } }
	public SoundEffectConfig SoundEffect { get { return soundEffect; } }

	public void Awake()
	{
		MusicController.SharedController.AddAudioSource(AudioSource);
	}
	public void OnDestroy()
	{
		// Skips removal when no shared controller exists.
		if (MusicController.IsSharedControllerCreated)
		{
			MusicController.SharedController.RemoveAudioSource(AudioSource);
		}
	}

	public void PlaySoundEffect()
	{
		// A missing source, config or clip name skips playback; the clip is looked up by name
		// through the main AudioClipWrapper.
		if (AudioSource == null || SoundEffect == null || SoundEffect.ClipName == null)
		{
			return;
		}
		AudioSource.PlayOneShot(AudioClipWrapper.MainWrapper.GetAudioClip(SoundEffect.ClipName));
	}
}
