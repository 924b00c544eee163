using UnityEngine;

/// <summary>
/// Hooks Target rather than the runner, so Target must be set before BeginModification or this
/// throws.
/// </summary>
public class ScaleDamageModifierContext: ModifierContext {
	Actor.Trait actorsTypeToApplyModifier;
	float scaleFactorToApply;

	public ScaleDamageModifierContext (Actor.Trait trait, float scaleFactor) {
		actorsTypeToApplyModifier = trait;
		scaleFactorToApply = scaleFactor;
	}

	public override void BeginModification(Actor runner) {
        // This is very dependent on an implementation at the Combat Actor.
       base.BeginModification(runner);
        Target.WillDealDamage += ScaleDamage;
    }

	void ScaleDamage(CombatActor attacker, CombatActor defender, FloatLinearAttribute damage) {

		// Check if defender (enemy Actor) is of type that the context is supposed to enhance, 
		// or if the trait is Actor.Trait.None, meaning it supports every actor
		if ( defender.Traits.Contains(actorsTypeToApplyModifier) || actorsTypeToApplyModifier == Actor.Trait.None ) {

			// If defender is of the type to enhance or if effect is supposed to enhance any type of actor ( Actor.Trait.None)
			damage.SetFactor(Modifier.name, scaleFactorToApply);
		}
	}

	/// <summary>
	/// No CancelModification override exists here, so a cancel leaves ScaleDamage subscribed.
	/// </summary>
	public override void EndModification(Actor runner) {
        // This is very dependent on an implementation at the Combat Actor.
        base.EndModification(runner);
        Target.WillDealDamage -= ScaleDamage;
    }

}
