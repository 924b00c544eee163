/*
 * Completes the tutorial step when the drop-down's selection changes to an item whose title equals
 * the inspector-set PageTitleName.
 */
using UnityEngine;

public class UIPageSelectedStepHandler : StepHandler
{
	[SerializeField] private string pageTitleName;

	public string PageTitleName
	{
		get
		{
			return pageTitleName;
		}
	}

    public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.DropDownUIController == null)
		{
			return;
		}
		StepController.DropDownUIController.DropDownSelectionChanged += ItemWasSelected;
	}

	private void ItemWasSelected(IconLabelDropDownUIController controller, int index)
	{
		if (controller == null)
		{
			return;
		}
		// string.Equals compares ordinally and case-sensitively, so titles must match
		// PageTitleName exactly, including letter case.
		if (controller.DropDownItems[index].Title.Equals(PageTitleName))
		{
			CompleteHandler();
		}
	}
}
