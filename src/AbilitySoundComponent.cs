/*
 * Exposes a sound name set in the Unity inspector, read-only at runtime.
 */
using UnityEngine;

public class AbilitySoundComponent : MonoBehaviour
{
	[SerializeField] private string soundName;

	public string SoundName
	{
		get
		{
			return soundName;
		}
	}
}
