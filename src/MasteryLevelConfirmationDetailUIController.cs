/*
 * Confirmation panel that fills its message whenever Item is set. The message gets the block's
 * localized name and the valor cost of the next mastery level, and then the panel fades in.
 */
using UnityEngine;

public class MasteryLevelConfirmationDetailUIController : ConfirmationDetailUIController 
{
	private BlockArchiveItem item = null;
	public BlockArchiveItem Item
	{
		get
		{
			return item;
		}
		set
		{
			item = value;
			
			SetupDetailInfo();
		}
	}
	
	public void SetupDetailInfo()
	{
		if(item==null)
		{
			return;
		}
	
		BlockArchiveEntry entry = ArchiveController.SharedController.Archive.GetBlockEntry(Item);
		string blockName = Localization.Get(Item.Title);
		// Reads the cost one level above the current one; e.g. mastery level 2 uses
		// MasteryLevels[3].
		RefreshLabelText(ConfirmationLabel, blockName, ArchiveController.SharedController.MasteryLevels[entry.MasteryLevel + 1].ValorCost);
		Fade.PlayForward();
	}
}
