/*
 * Completes the tutorial step when the battlefield UI reports a power-up button press with both
 * controller and cell present; the subscription is removed first, so later presses are ignored.
 */
using UnityEngine;

public class PowerUpActivatedStepHandler : StepHandler
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.UIController == null)
		{
			return;
		}
		StepController.UIController.PowerUpButtonPressed += PowerUpWasActivated;
	}

	private void PowerUpWasActivated(BattlefieldUIController controller, BattlefieldPowerUpUICell cell)
	{
		if (controller == null || cell == null)
		{
			return;
		}
		StepController.UIController.PowerUpButtonPressed -= PowerUpWasActivated;
		CompleteHandler();
	}
}
