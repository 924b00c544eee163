/*
 * Empty MonoBehaviour base type that the sigil UI components derive from and extend.
 */
using System;

using UnityEngine;

public class SigilUIComponent : MonoBehaviour
{
	#region Object Initialization

	#endregion

	#region Implementation
	#endregion

	#region MonoBehaviour

	#endregion
}
