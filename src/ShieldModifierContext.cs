/*
 * Absorbs incoming damage on the target until the shield amount runs out or its duration ends.
 * Begin computes the amount and subscribes to the target's WillTakeDamage; End and Cancel
 * unsubscribe before the base notifies the modifier.
 */
using UnityEngine;

public class ShieldModifierContext: TimedModifierContext
{
	public const string DamageOffsetName = "ShieldPrevented";

	float remainingAmount;

	public ShieldModifierContext() {}

	public ShieldModifier ShieldModifier {
		get {
			return TimedModifier as ShieldModifier;
		}
		set {
			TimedModifier = value;
		}
	}

	/// <summary>
	/// The setter goes through TimedModifierContext, which keeps the value only if it is a
	/// TimedModifier.
	/// </summary>
	public override Modifier Modifier {
		get {
			return ShieldModifier;
		}
		set {
			base.Modifier = value;
		}
	}

	public float RemainingAmount { get { return remainingAmount; } }

	public override bool IsExpired {
		get {
			// Also expires once the shield is used up, even with time left.
			return base.IsExpired || RemainingAmount <= 0.0f;
		}
	}

	#region Timed Modifier Context

	public override void BeginModification (Actor runner) {
		base.BeginModification (runner);
		// Taken once at begin, so later stat changes do not resize the shield.
		remainingAmount = ShieldModifier.GetActualAmount (Owner, Target);
		BeginListeningToTargetEvents ();
	}

	void BeginListeningToTargetEvents() {
		if (Target == null) {
			return;
		}
        Target.WillTakeDamage += TargetWillTakeDamage;
    }

	public void TargetWillTakeDamage(CombatActor target, FloatLinearAttribute damage) {
		if (target == null || damage == null || damage.CompositeValue < 0.0f || RemainingAmount <= 0.0f) {
			return;
		}
		// Absorbs at most what is left: 30 damage against 20 remaining sets an offset of -20,
		// leaves 0, and expires the shield.
		float damageAbsorbed = Mathf.Min(damage.CompositeValue, RemainingAmount);
		if (damageAbsorbed <= 0.0f) {
			return;
		}
		// The hash code suffix gives each context its own offset key, so two shields on one target
		// both apply.
		damage.SetOffset ( DamageOffsetName + GetHashCode(), -damageAbsorbed);

		remainingAmount -= damageAbsorbed;
	}

	public override void EndModification (Actor runner) {
		// Unsubscribes before the base so no damage is absorbed after the modifier is told the
		// context ended.
		EndListeningToTargetEvents ();
		base.EndModification (runner);
	}

	void EndListeningToTargetEvents() {
		if (Target == null) {
			return;
		}
		Target.WillTakeDamage -= TargetWillTakeDamage;
	}

	public override void CancelModification (Actor runner) {
		EndListeningToTargetEvents ();
		base.CancelModification (runner);
	}

	#endregion
}
