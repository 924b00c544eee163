/*
 * Completes the tutorial step when the masteries archive page reports a mastery level upgrade from
 * a non-null controller.
 */
using UnityEngine;

public class UIBlockUpgradedStepHandler : StepHandler
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.ArchiveMasteriesUIPageController == null)
		{
			return;
		}
		StepController.ArchiveMasteriesUIPageController.MasteryLevelUpgraded += BlockUpgraded;
	}

	private void BlockUpgraded(ArchiveMasteriesUIPageController controller)
	{
		if (controller == null)
		{
			return;
		}
		CompleteHandler();
	}
}
