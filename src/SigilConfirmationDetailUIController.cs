/*
 * Shows confirmation text for one sigil item. Setting Item fills the confirmation label with the
 * localized title and the valor cost, then fades the detail in.
 */
using UnityEngine;

public class SigilConfirmationDetailUIController : ConfirmationDetailUIController 
{
	#region serialized fields

	private SigilArchiveItem item = null;

	#endregion

	#region properties

	public SigilArchiveItem Item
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

	#endregion

	#region public methods

	public void SetupDetailInfo ()
	{
		// Without an item the label keeps its text and no fade plays.
		if (item == null)
		{
			return;
		}
		
		var title = Localization.Get(Item.Title);

		RefreshLabelText(ConfirmationLabel, title, Item.ValorCost);
		
		Fade.PlayForward();
	}

	#endregion
}
