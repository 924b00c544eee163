/*
 * Base for timed CPU actions. Time accumulates through TimeElapsed, and each set re-checks whether
 * the subclass action is due.
 */
using UnityEngine;

public class CPUActivationContext
{
	protected CPUTurretInputCoordinator coordinator;

  public CPUTurretInputCoordinator Coordinator {
		get {
			return coordinator;
		}
		set {
			coordinator = value;
		}
	}

	protected float timeElapsed;
	public float TimeElapsed {
		get {
			return timeElapsed;
		}
		set {
			timeElapsed = value;
			// Subclass constructors write timeElapsed directly, so building a context never
			// triggers activation.
			ActivateIfNeeded();
		}
	}

	protected float timer;

	public float Timer {
		get {
			return timer;
		}
		set {
			timer = value;
		}
	}

  public virtual void ActivateIfNeeded ()
	{
	}
}
