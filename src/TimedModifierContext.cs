/*
 * Tracks elapsed time for a timed modifier and asks the runner to remove the context once it has
 * expired. Begin resets the clock and fixes the duration; each update advances the clock and
 * passes the modifier the part of the step that fell inside the duration.
 */
using UnityEngine;

public class TimedModifierContext: ModifierContext
{
	TimedModifier timedModifier;

	float elapsed;
	FloatLinearAttribute duration;

	#region Public API

	public virtual TimedModifier TimedModifier { get { return timedModifier; } set { timedModifier = value; } }

	/// <summary>
	/// A modifier that is not a TimedModifier becomes null here.
	/// </summary>
	public override Modifier Modifier { get { return TimedModifier; } set { TimedModifier = value as TimedModifier; } }

	public float Elapsed { get { return elapsed; } }

	public FloatLinearAttribute Duration { get { return duration; } }

    /// <summary>
    /// A duration of 0 or less never expires, and expiry needs elapsed time strictly past the
    /// duration.
    /// </summary>
    public virtual bool IsExpired { get { return Modifier != null && Duration.CompositeValue > 0.0f && Elapsed > Duration.CompositeValue && Elapsed > 0.0f; } }

	public override bool IsNegative { get { return Modifier != null && Modifier.IsNegative; } }

	public override bool IsValid { get { return base.IsValid && Modifier != null && !IsExpired; } }

	#endregion

	#region ModifierContext

	public override void BeginModification (Actor runner) {
		base.BeginModification (runner);

		elapsed = 0.0f;
		float actualDuration = TimedModifier.GetActualDuration (Owner, Target);
		duration = new FloatLinearAttribute (actualDuration);
	}

	public override void UpdateModification (Actor runner, float elapsedDeltaTime) {
		// Invalid or expired contexts and negative steps are skipped, so time only moves forward.
		if (!IsValid || elapsedDeltaTime < 0.0f) {
			return;
		}

		float oldElapsed = Elapsed;
		elapsed += elapsedDeltaTime;
		// Clamps the reported step: with a duration of 5, elapsed 4.5 and a step of 1, the
		// modifier is told 0.5. Without a positive duration the full step is passed on.
		float elapsedForUpdate = Duration.CompositeValue > 0.0f ? Mathf.Clamp(Elapsed, 0.0f, Duration.CompositeValue) - oldElapsed : elapsedDeltaTime;

		Modifier.ContextUpdated (this, elapsedForUpdate);

		if (IsExpired && runner != null) {
			// Removal is left to the runner; when runner is null nothing is removed.
			runner.RemoveModifierContext (this);
		}
	}

	#endregion

	#region Stats

	/// <summary>
	/// Scales the duration under a named factor and ignores empty names. Duration is only created
	/// in Begin, so call this afterwards.
	/// </summary>
	public virtual void SetEffectivenessFactor(string name, float factor) {
		if (string.IsNullOrEmpty (name)) {
			return;
		}
		Duration.SetFactor (name, factor);
	}

	#endregion
}
