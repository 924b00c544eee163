/*
 * Negation root that hands a block item to its detail controller, which refreshes itself on
 * assignment. It raises CloseButtonPressed when its close handler runs.
 */
using UnityEngine;

public class MasteryLevelNegationDetailUIRoot : NegationDetailUIRoot 
{
	public event System.Action<MasteryLevelNegationDetailUIRoot> CloseButtonPressed;
	
	[SerializeField]
	private MasteryLevelNegationDetailUIController negationDetailController = null;
	public MasteryLevelNegationDetailUIController NegationDetailController 
	{
		get
		{
			return negationDetailController;
		}
	}

	public void SetupUI(BlockArchiveItem item)
	{
		NegationDetailController.Item = item;
	}

	public void OnCloseButtonPressed()
	{
		if (CloseButtonPressed != null)
		{
			CloseButtonPressed(this);	
		}
	}
}
