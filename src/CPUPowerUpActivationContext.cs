/*
 * Pending CPU power-up use that asks the coordinator to use the turret's power-up after its delay.
 */
using UnityEngine;

public class CPUPowerUpActivationContext : CPUActivationContext
{
	Turret turret;

	public CPUPowerUpActivationContext (CPUTurretInputCoordinator coordinator, Turret turret, float delay)
	{
		this.Coordinator = coordinator;
		this.Turret = turret;
		this.Timer = delay;
		this.timeElapsed = 0f;
	}

	public Turret Turret {
		get {
			return turret;
		}
		set {
			turret = value;
		}
	}

	public override void ActivateIfNeeded ()
	{
		base.ActivateIfNeeded();

		if (Turret == null || Coordinator == null) {
			return;
		}

		// This is checked on each time update, so it fires on the first update at or past the
		// delay.
		if (timeElapsed >= Timer) {
			Coordinator.UsePowerUp(this, Turret);
		}
	}
}
