/*
 * Base for effect definitions: it creates one ModifierContext per application and receives that
 * context's lifecycle callbacks. Ending and canceling both raise ModifierContextEnded with this
 * modifier, so listeners cannot tell the two apart.
 */
using System;
using UnityEngine;

public class Modifier : MonoBehaviour
{

	#region Public API

	public event Action<Modifier> ModifierContextEnded;

	#endregion

	#region Modifier

	public virtual bool IsNegative { get { return false; } }

	/// <summary>
	/// Subclasses return their own context type wired back to this modifier.
	/// </summary>
	public virtual ModifierContext CreateContext () {
		return new ModifierContext () { Modifier = this };
	}

	public virtual void ContextBegan (ModifierContext context) {
		// Nothing
	}

	public virtual void ContextUpdated (ModifierContext context, float elapsedDeltaTime) {
		// Nothing
	}

	public virtual void ContextEnded (ModifierContext context) {
		// Notify Effect Ended
		EventUtilities.Notify(ModifierContextEnded, this);
	}

	public virtual void ContextCanceled (ModifierContext context) {
		// Notify Effect Ended
		EventUtilities.Notify (ModifierContextEnded, this);
	}

	#endregion
}
