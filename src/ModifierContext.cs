/*
 * One application of a modifier, tying it to an owner and a target combat actor. Callers drive
 * Begin, Update, and then End or Cancel; each step forwards to the matching Modifier callback when
 * a modifier is set, and subclasses add their event hooks around these calls.
 */
using UnityEngine;

public class ModifierContext: Context
{

	#region Public API

	Modifier modifier;
	public virtual Modifier Modifier { get { return modifier; } set { modifier = value; } }

	public Actor Owner { get; set; }
	public CombatActor Target { get; set; }

	public virtual bool IsNegative { get { return Modifier == null ? false : Modifier.IsNegative; } }
	
    /// <summary>
    /// Requires owner, target and modifier; TimedModifierContext adds an expiry check on top.
    /// </summary>
    public virtual bool IsValid { get { return Owner != null && Target != null && Modifier != null; } }

	/// <summary>
	/// Reported as continuous regardless of any duration.
	/// </summary>
	public override bool IsContinuous { get { return true; } }

	#endregion

	#region Modifier Context

	public virtual void BeginModification (Actor runner) {

		if (Modifier != null) {
			Modifier.ContextBegan (this);
		}
	}

	public virtual void UpdateModification(Actor runner, float elapsedDeltaTime) {

		if (Modifier != null) {
			Modifier.ContextUpdated (this, elapsedDeltaTime);
		}
	}

	public virtual void EndModification (Actor runner) {

		if (Modifier != null) {
			Modifier.ContextEnded (this);
		}
	}

	public virtual void CancelModification (Actor runner) {

		if (Modifier != null) {
			Modifier.ContextCanceled (this);
		}
	}

	#endregion
}
