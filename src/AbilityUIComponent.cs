/*
 * Exposes an inspector-set sprite name, read-only to other code at runtime.
 */
using UnityEngine;

public class AbilityUIComponent : MonoBehaviour
{
	[SerializeField] private string         spriteName;

	#region Properties
	public string SpriteName
	{
		get
		{
			return spriteName;
		}
	}
	#endregion
}
