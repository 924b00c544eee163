/*
 * Archive entry that wraps a serialized Mastery and adds a runtime tier that can be set, with
 * helpers that compare this tier with another entry's.
 */
using System;

using UnityEngine;

public class MasteryArchiveItem : ItemConfig
{
	#region Properties

	[SerializeField]
	private Mastery mastery;

	#endregion

	#region Accessors

	public Mastery Mastery
	{
		get
		{
			return mastery;
		}
	}

    public MasteryTier Tier { get; set; }

	public bool TierEquals (MasteryArchiveItem otherMastery)
	{
		// Returns false when the other entry is null or this tier is unset; otherwise the result
		// comes from MasteryTier's own comparison.
		return otherMastery != null && Tier != null && Tier.Equals (otherMastery.Tier);
	}

	public bool IsTierSupportedBy (MasteryArchiveItem otherMastery)
	{
		return otherMastery != null && Tier != null && Tier.IsSupportedBy (otherMastery.Tier);
	}

	#endregion
}
