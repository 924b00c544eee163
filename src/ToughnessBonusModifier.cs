/*
 * Modifier that raises or lowers toughness by a fixed bonus, counted as negative when the bonus is
 * below zero.
 */
using UnityEngine;

public class ToughnessBonusModifier: Modifier
{
	[SerializeField] float bonus;

	public float Bonus { get { return bonus; } }

	public override bool IsNegative { get { return Bonus < 0.0f; } }

	public override ModifierContext CreateContext () {
		return new ToughnessBonusModifierContext () { Modifier = this };
	}
}
