/*
 * Holds an inspector-assigned list of audio clips that AudioClipWrapper chooses between.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioClipContainer : MonoBehaviour {

	[SerializeField]
	private List<AudioClip> audioClips;

	public List<AudioClip> AudioClips {
		get {
			return audioClips;
		}
	}
}
