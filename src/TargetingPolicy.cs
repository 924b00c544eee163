using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Targeting policy.
/// Returns a list of targets depending on the derived type and paramaters.
/// </summary>

public class TargetingPolicy : MonoBehaviour
{
	#region Methods

	/// <summary>
	/// Null means no targets; derived policies fall back here for invalid input.
	/// </summary>
	public virtual List<CombatActor> GetTargets(CombatActor source)
	{
		return null;
	}
	
	public virtual List<CombatActor> GetTargets(ICombatZone zone)
	{
		return null;
	}
	#endregion
}
