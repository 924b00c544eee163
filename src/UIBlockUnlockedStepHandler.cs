/*
 * Completes the tutorial step when the blocks archive page reports an unlocked item with both
 * controller and item present, unsubscribing first so later unlocks are ignored.
 */
using UnityEngine;

public class UIBlockUnlockedStepHandler : StepHandler
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.ArchiveBlocksUIPageController == null)
		{
			return;
		}
		StepController.ArchiveBlocksUIPageController.ItemUnlocked += ItemWasUnlocked;
	}

	private void ItemWasUnlocked(ArchiveBlocksUIPageController controller, BlockArchiveItem item)
	{
		if (controller == null || item == null)
		{
			return;
		}
		StepController.ArchiveBlocksUIPageController.ItemUnlocked -= ItemWasUnlocked;
		CompleteHandler();
	}
}
