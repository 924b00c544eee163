/*
 * Sigil UI variant that adds an inspector-set standard color, exposed through a read-only
 * accessor.
 */
using System;

using UnityEngine;

public class InscribedSigilUIComponent : SigilUIComponent
{
	#region Properties

	[SerializeField]
	private Color standardColor;

	#endregion

	#region Object Initialization

	#endregion

	#region Accessors

	public Color StandardColor
	{
		get
		{
			return standardColor;
		}
	}

	#endregion

	#region Change Accessors

	#endregion
}
