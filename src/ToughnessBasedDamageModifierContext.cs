/*
 * Adds flat bonus damage, sized from toughness, to the runner's hits on targets with a required
 * trait. Begin subscribes to the runner's WillDealDamage when it is a CombatActor, and End and
 * Cancel unsubscribe.
 */
using UnityEngine;

public class ToughnessBasedDamageModifierContext: ModifierContext
{

	public ToughnessBasedDamageModifierContext() {}

	public ToughnessBasedDamageModifier ToughnessBasedDamageModifier {
		get {
			return Modifier as ToughnessBasedDamageModifier;
		}
	}

	#region ModifierContext

	public override void BeginModification(Actor runner) {
		base.BeginModification(runner);
		HandleBeginModification(runner as CombatActor);
	}

	void HandleBeginModification(CombatActor runner) {
		if (runner == null) {
			return;
		}
		runner.WillDealDamage += RunnerWillDealDamage;
	}

	void RunnerWillDealDamage(CombatActor runner, CombatActor target, FloatLinearAttribute damageAttribute) {
		if (runner == null || target == null || ToughnessBasedDamageModifier == null || !target.HasTrait(ToughnessBasedDamageModifier.TargetRequiredTrait) || damageAttribute == null) {
			return;
		}
		// Chooses whose toughness to read: the target's or the attacker's own.
		CombatActor toughnessComparisonActor = ToughnessBasedDamageModifier.UsesTargetToughness ? target : runner;
		// Missing toughness is the maximum minus the current: Toughness 100 with CurrentToughness
		// 60 gives 40; otherwise the current 60 is used.
		float comparisonActorToughness = ToughnessBasedDamageModifier.BasedOnMissingToughness ? toughnessComparisonActor.Toughness - toughnessComparisonActor.CurrentToughness : toughnessComparisonActor.CurrentToughness;
		// BonusDamagePercentage is on a 0..100 scale: 40 toughness at 25 gives 10 bonus damage.
		float newDamage = comparisonActorToughness * ToughnessBasedDamageModifier.BonusDamagePercentage * 0.01f; // Do not use factor for this as factor is explicitly percentage decrease not damage
		// Keyed by the modifier's object name on this damage attribute.
		damageAttribute.SetOffset ( ToughnessBasedDamageModifier.name, newDamage);
	}

	public override void CancelModification(Actor runner) {
		base.CancelModification(runner);
		HandleCancelModification(runner as CombatActor);
	}

	void HandleCancelModification(CombatActor runner) {
		if (runner == null) {
			return;
		}
		runner.WillDealDamage -= RunnerWillDealDamage;
	}

	public override void EndModification(Actor runner) {
		base.EndModification(runner);
		HandleCancelModification(runner as CombatActor);
	}

	#endregion

}
