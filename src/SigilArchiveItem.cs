/*
 * Archive entry pairing a serialized Sigil with its integer valor cost, both exposed read-only.
 */
using UnityEngine;

public class SigilArchiveItem : ItemConfig
{
	#region Properties

	[SerializeField]
	private int valorCost;

	[SerializeField]
	private Sigil sigil;

	#endregion

	#region Accessors

	public int ValorCost
	{
		get
		{
			return valorCost;
		}
	}

	public Sigil Sigil
	{
		get
		{
			return sigil;
		}
	}

	#endregion
}
