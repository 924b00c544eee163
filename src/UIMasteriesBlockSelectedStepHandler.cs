/*
 * Completes the tutorial step when the masteries archive page reports a selected block item,
 * ignoring events whose controller or item is null.
 */
using UnityEngine;

public class UIMasteriesBlockSelectedStepHandler : StepHandler
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.ArchiveMasteriesUIPageController == null)
		{
			return;
		}
		StepController.ArchiveMasteriesUIPageController.ItemSelected += ItemWasSelected;
	}

	private void ItemWasSelected(ArchiveBlocksListUIPageController controller, BlockArchiveItem item)
	{
		if (controller == null || item == null)
		{
			return;
		}
		CompleteHandler();
	}
}
