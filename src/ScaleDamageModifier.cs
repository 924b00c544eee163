/*
 * Creates damage-scaling contexts, copying its trait and factor into each, so later edits do not
 * reach existing contexts.
 */
using UnityEngine;

public class ScaleDamageModifier : Modifier {
	[SerializeField] Actor.Trait actorsTypeToApplyModifier;
	[SerializeField] float scaleFactor;

	public ScaleDamageModifier() {}

	public override ModifierContext CreateContext () {
		return new ScaleDamageModifierContext(actorsTypeToApplyModifier, scaleFactor) { Modifier = this };
	}

}
