/*
 * Timed modifier that blocks listed ability-effect traits on the context's target while the
 * context runs. Beginning adds each trait to the target's disabled set; ending and canceling
 * remove them before the base raises ModifierContextEnded.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraitDisablerModifier: TimedModifier
{
	[SerializeField] List<AbilityEffect.Trait> disabledTraits;

	public List<AbilityEffect.Trait> DisabledTraits { get { return disabledTraits; } }

	/// <summary>
	/// Always counted as negative.
	/// </summary>
	public override bool IsNegative { get { return true; } }

	public override void ContextBegan (ModifierContext context) {
		// The base runs first, then the traits are disabled.
		base.ContextBegan (context);
		HandleContextBegan (context);
	}

	void HandleContextBegan(ModifierContext context) {
		if (context == null) {
			return;
		}
		CombatActor target = context.Target;
		if (target == null) {
			return;
		}

		// Disable the given traits
		foreach (AbilityEffect.Trait disabledTrait in DisabledTraits) {
			target.AddDisabledEffectTrait(disabledTrait);
		}
	}

	public override void ContextEnded (ModifierContext context) {
		// Traits are restored before listeners hear that the context ended.
		HandleContextEnded (context);
		base.ContextEnded (context);
	}

	void HandleContextEnded(ModifierContext context) {
		if (context == null) {
			return;
		}
		CombatActor target = context.Target;
		if (target == null) {
			return;
		}

		// Remove disabled traits from target
		foreach (AbilityEffect.Trait disabledTrait in DisabledTraits) {
			target.RemoveDisabledEffectTrait(disabledTrait);
		}
	}

	public override void ContextCanceled (ModifierContext context) {
		// Cancel shares the end cleanup, so a canceled context also restores the traits.
		HandleContextEnded (context);
		base.ContextCanceled (context);
	}
}
