/*
 * Inspector-configured component that exposes a valor cost and a sprite name as read-only values.
 */
using UnityEngine;

public class MasteryLevelArchiveItem : MonoBehaviour
{
	#region Properties

	[SerializeField]
	private int valorCost;

	[SerializeField]
	private string spriteName;

	#endregion

	#region Accessors

	public int ValorCost
	{
		get
		{
			return valorCost;
		}
	}

	public string SpriteName
	{
		get
		{
			return spriteName;
		}
	}

	#endregion
}
