/*
 * Completes the tutorial step whenever the blocks archive page reports a selected item, ignoring
 * events whose controller or item is null.
 */
using UnityEngine;

public class UIBlockSelectedStepHandler : StepHandler
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.ArchiveBlocksUIPageController == null)
		{
			return;
		}
		StepController.ArchiveBlocksUIPageController.ItemSelected += ItemWasSelected;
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
