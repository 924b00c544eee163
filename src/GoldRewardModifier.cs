using UnityEngine;

/// <summary>
/// Subclass of <see cref="Modifier"/> that changes the gold reward amount based on the configured factor.
/// </summary>
public class GoldRewardModifier : Modifier
{
	[SerializeField] private float rewardFactor;

	public float RewardFactor { get { return rewardFactor; } }

	/// <summary>
	/// A factor below 1 reduces gold, so the modifier counts as negative.
	/// </summary>
	public override bool IsNegative { get { return RewardFactor < 1f; } }

	public override ModifierContext CreateContext()
	{
		return new GoldRewardModifierContext { Modifier = this };
	}
}
