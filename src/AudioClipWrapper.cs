/*
 * Singleton loaded from a prefab that picks audio clips by name from AudioClipContainer children,
 * either in turn or at random. It also keeps a set of registered AudioSources that it can stop,
 * pause and resume together. The container list is built lazily from this object's children on the
 * first lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioClipWrapper : MonoBehaviour {

	private const string AudioManagerPrefabName = "Audio Clip Wrapper";

	private static AudioClipWrapper mainWrapper;

	private ChildComponentList<AudioClipContainer> audioClips;
	/// <summary>
	/// A set, so registering the same source twice keeps one copy.
	/// </summary>
	private HashSet<AudioSource> audioSources = new HashSet<AudioSource>();

	/// <summary>
	/// One cursor shared by every container for in-order picks; it advances before use, so the
	/// first ordered pick from a container with two or more clips returns index 1.
	/// </summary>
	private int lastIndex = 0;

	public static AudioClipWrapper MainWrapper {
		get {
			if (mainWrapper == null) {
				mainWrapper = SingletonUtility.LoadSingleton<AudioClipWrapper>(AudioClipWrapper.AudioManagerPrefabName);
			}
			return mainWrapper;
		}
	}

	private ChildComponentList<AudioClipContainer> AudioClips {
		get {
			return audioClips ?? (audioClips = new ChildComponentList<AudioClipContainer>(gameObject));
		}
	}

	
	/// <summary>
	/// A missing name yields null; otherwise the flag chooses between the rotating cursor and a
	/// uniform random pick.
	/// </summary>
	public AudioClip GetAudioClip(string clipName, bool selectMultiClipsInOrder = false) {
		// get audio clip by name string
		AudioClipContainer clipContainer = AudioClips[clipName];
		if (clipContainer == null) {
			return null;
		}
		
		// choose which order if there are multiple clips
		if (selectMultiClipsInOrder) {
			return GetOrdinalAudioClip(AudioClips[clipName]);
		} else {
			return GetRandomAudioClip(AudioClips[clipName]);
		}
		
	}
	

	private AudioClip GetOrdinalAudioClip(AudioClipContainer clipContainer) {
		if (clipContainer.AudioClips.Count <= 0) {
			return null;
		}

		// Example with three clips: the cursor goes 1, 2, then wraps to 0; moving to a container
		// with fewer clips resets it to 0 once it meets or passes that count.
		lastIndex++;
		if (lastIndex >= clipContainer.AudioClips.Count) {
			lastIndex = 0;
		}

		return clipContainer.AudioClips[lastIndex];
	}

	private AudioClip GetRandomAudioClip(AudioClipContainer clipContainer) {
		if (clipContainer.AudioClips.Count <= 0) {
			return null;
		}

		// Unity's integer Range excludes the maximum, so every index from 0 to Count minus 1 can
		// be chosen.
		int randomIndex = Random.Range(0, clipContainer.AudioClips.Count);

		return clipContainer.AudioClips[randomIndex];
	}

	
	public void AddAudioSource(AudioSource audioSource) {
		audioSources.Add(audioSource);
	}

	public void RemoveAudioSource(AudioSource audioSource) {
		audioSources.Remove(audioSource);
	}

	public void StopAudioSources() {
		foreach (AudioSource audioSource in audioSources) {
			audioSource.Stop();
		}
	}

	public void PauseAudioSources() {
		foreach (AudioSource audioSource in audioSources) {
			audioSource.Pause();
		}
	}

	public void ResumeAudioSources() {
		foreach (AudioSource audioSource in audioSources) {
			// Sources still playing are skipped; paused ones continue from where they stopped.
			if (audioSource.isPlaying) {
				continue;
			}
			audioSource.UnPause();
		}
	}

}
