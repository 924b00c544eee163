/*
 * Shows negation text for one sigil item. Assigning Item puts the localized title into the
 * negation label and fades the panel in, while a null item changes nothing.
 */
using UnityEngine;

public class SigilNegationDetailUIController : NegationDetailUIController
{
	#region serialized fields

	[SerializeField]
	private UILabel tutorialLockLabel = null;

	private SigilArchiveItem item = null;
	
	#endregion

	#region properties

	public UILabel TutotialLockLabel { get { return tutorialLockLabel; } }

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
		if (item == null)
		{
			return;
		}
		
		var title = Localization.Get(Item.Title);
		
		RefreshLabelText(NegationLabel, title);
		
		Fade.PlayForward();
	}
	
	#endregion
}
