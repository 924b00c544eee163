/*
 * Modifier that scales an actor's level-up cost by a configured factor through its own context.
 */
using UnityEngine;

public class LevelUpCostModifier: Modifier
{
	[SerializeField] float costFactor;

	#region Public API

	public float CostFactor { get { return costFactor; } }

	#endregion

	#region Modifier

	/// <summary>
	/// Counted as negative only when it raises the cost; a factor of exactly 1 is not negative.
	/// </summary>
	public override bool IsNegative { get { return CostFactor > 1.0f; } }

	public override ModifierContext CreateContext () {
		return new LevelUpCostModifierContext () { Modifier = this };
	}

	#endregion
}
