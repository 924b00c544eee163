/*
 * Heals a combat actor by a share of the damage it deals to targets that carry a required trait.
 * Begin subscribes to DidDealDamage when the runner is a CombatActor, and End and Cancel
 * unsubscribe. Runners that are not CombatActors are ignored at every step.
 */
using UnityEngine;

public class LifestealModifierContext: ModifierContext
{
	/// <summary>
	/// Key for the factor set on the temporary healing attribute.
	/// </summary>
	public const string PercentageFactorName = "PercentageStolen";

	public LifestealModifierContext() {}

	public LifestealModifier LifestealModifier {
		get {
			return Modifier as LifestealModifier;
		}
	}

	#region ModifierContext

	public override void BeginModification (Actor runner) {
		base.BeginModification (runner);
		HandleBeginModification (runner as CombatActor);
	}

	void HandleBeginModification(CombatActor runner) {
		if (runner == null) {
			return;
		}
		runner.DidDealDamage += RunnerDidDealDamage;
	}

	void RunnerDidDealDamage(CombatActor runner, CombatActor target, FloatLinearAttribute damageAttribute) {
		if (runner == null || target == null || LifestealModifier == null || !target.HasTrait(LifestealModifier.EnemyRequiredTrait) || damageAttribute == null) {
			return;
		}
		// Damage was dealt to a valid target
		float amountOfDamage = damageAttribute.CompositeValue;
		// Uses the composite damage, so the heal follows the final damage after other offsets and
		// factors; a fresh attribute per hit keeps the factor off the damage attribute.
		FloatLinearAttribute healingAttribute = new FloatLinearAttribute (amountOfDamage);
		// PercentageStolen is on a 0..100 scale, so it becomes a fraction here: 25 turns into a
		// factor of 0.25.
		healingAttribute.SetFactor (PercentageFactorName, LifestealModifier.PercentageStolen * 0.01f);
		// Heal runner
		runner.Heal (healingAttribute);
	}

	public override void CancelModification (Actor runner) {
		base.CancelModification (runner);
		HandleCancelModification(runner as CombatActor);
	}

	void HandleCancelModification(CombatActor runner) {
		if (runner == null) {
			return;
		}
		runner.DidDealDamage -= RunnerDidDealDamage;
	}

	public override void EndModification (Actor runner) {
		base.EndModification (runner);
		HandleCancelModification(runner as CombatActor);
	}

	#endregion
}
