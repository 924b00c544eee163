/*
 * Completes the tutorial step when the sigils archive page reports a bought sigil with both
 * controller and item present, unsubscribing first so later purchases are ignored.
 */
using UnityEngine;

public class UISigilUnlockedStepHandler : StepHandler
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.ArchiveSigilsUIPageController == null)
		{
			return;
		}
		StepController.ArchiveSigilsUIPageController.SigilBought += SigilWasUnlocked;
	}

	private void SigilWasUnlocked(ArchiveSigilsUIPageController controller, SigilArchiveItem item)
	{
		if (controller == null || item == null)
		{
			return;
		}
		StepController.ArchiveSigilsUIPageController.SigilBought -= SigilWasUnlocked;
		CompleteHandler();
	}
}
