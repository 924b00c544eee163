/*
 * Serializable settings for one stat-changing modifier: which stat, by how much, which owner and
 * target stats scale the amount, and whether applications stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclass of <see cref="object"/> that contains configuration data relevant to a modifier that affects combat stat(s).
/// </summary>
[Serializable]
public class CombatStatModifierConfig
{
	[SerializeField] private string statName;

	[SerializeField] private float amount;

	[SerializeField] private List<CombatStat> ownerBasedAmountStats;

    [SerializeField] private List<CombatStat> targetBasedAmountStats;

	[SerializeField] private bool stackingEnabled;

	public string StatName { get { return statName; } }

	public float Amount { get { return amount; } }

    public List<CombatStat> OwnerBasedAmountStats { get { return ownerBasedAmountStats; } }

    public List<CombatStat> TargetBasedAmountStats { get { return targetBasedAmountStats; } }

	public bool StackingEnabled { get { return stackingEnabled; } }

	/// <summary>
	/// Without stacking the id is empty, so the attribute name is the same each time; with
	/// stacking, every call returns a new GUID, which gives each application its own name.
	/// </summary>
	public string GetStackingId()
	{
		if (!StackingEnabled)
		{
			return string.Empty;
		}

		return Guid.NewGuid().ToString();
	}
}
