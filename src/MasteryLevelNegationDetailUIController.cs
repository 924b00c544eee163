/*
 * Negation panel that shows the block's localized name in its message whenever Item is set, then
 * fades in. Setting null leaves the panel as it was.
 */
using UnityEngine;

public class MasteryLevelNegationDetailUIController : NegationDetailUIController 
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
		
		string blockName = Localization.Get(Item.Title);
		RefreshLabelText(NegationLabel, blockName);
		Fade.PlayForward();
	}
}
