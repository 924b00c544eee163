/*
 * Holds an inspector-serialized list of sound effect configs, exposed read-only.
 */
using UnityEngine;
using System.Collections.Generic;


public class ActorSceneSounds : MonoBehaviour {

	[SerializeField] private List<SoundEffectConfig> soundConfigs;


	public List<SoundEffectConfig> SoundConfigs {
		get {return this.soundConfigs;}
	}
}
