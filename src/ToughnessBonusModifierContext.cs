/*
 * Adds the bonus to a combat runner's toughness at begin and removes the same amount at end or
 * cancel. Runners that are not CombatActors, and contexts whose modifier is not this type, are
 * left alone.
 */
using UnityEngine;

public class ToughnessBonusModifierContext: ModifierContext
{

	public ToughnessBonusModifierContext() {}

	public ToughnessBonusModifier ToughnessBonusModifier {
		get {
			return Modifier as ToughnessBonusModifier;
		}
	}

	#region ModifierContext

	public override void BeginModification (Actor runner) {
		base.BeginModification (runner);
		HandleBeginModification (runner as CombatActor);
	}

	void HandleBeginModification(CombatActor runner) {
		if (runner == null || ToughnessBonusModifier == null) {
			return;
		}
		runner.AddToughness (ToughnessBonusModifier.Bonus);
	}

	public override void CancelModification (Actor runner) {
		base.CancelModification (runner);
		HandleCancelModification (runner as CombatActor);
	}

	void HandleCancelModification(CombatActor runner) {
		if (runner == null || ToughnessBonusModifier == null) {
			return;
		}
		// Removal reads Bonus again, so both sides match only if it stays the same while the
		// context is active.
		runner.RemoveToughness (ToughnessBonusModifier.Bonus);
	}

	public override void EndModification (Actor runner) {
		base.EndModification (runner);
		HandleCancelModification(runner as CombatActor);
	}

	#endregion
}
