/*
 * Completes the tutorial step when the masteries archive page reports an activated mastery,
 * ignoring events whose controller or mastery item is null.
 */
using UnityEngine;

public class UIMasteryActivatedStepHandler : StepHandler
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.ArchiveMasteriesUIPageController == null)
		{
			return;
		}
		StepController.ArchiveMasteriesUIPageController.MasteryActivated += MasteryChosen;
	}

	private void MasteryChosen(ArchiveMasteriesUIPageController controller, MasteryArchiveItem masteryItem)
	{
		if (controller == null || masteryItem == null)
		{
			return;
		}
		CompleteHandler();
	}
}
