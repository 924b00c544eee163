/*
 * Completes the tutorial step whenever the sigils archive page reports a selected sigil, ignoring
 * events whose controller or item is null.
 */
using UnityEngine;

public class UISigilSelectedStepHandler : StepHandler
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.ArchiveSigilsUIPageController == null)
		{
			return;
		}
		StepController.ArchiveSigilsUIPageController.SigilSelected += SigilWasSelected;
	}

	private void SigilWasSelected(ArchiveSigilsUIPageController controller, SigilArchiveItem item)
	{
		if (controller == null || item == null)
		{
			return;
		}
		CompleteHandler();
	}
}
