/*
 * Row of a group list: assigning Group writes its name into the label, and a press selects this
 * row in the owning table and then raises Pressed with the row.
 */
using UnityEngine;
using System;

public class SocialUIGroupController : MonoBehaviour
{
	[SerializeField]
	private UISprite background;
	[SerializeField]
	private UILabel nameLabel;

	private Group group;

	public event Action<SocialUIGroupController> Pressed;

	public UISprite Background
	{
		get { return background; }
	}

	public UILabel NameLabel
	{
		get { return nameLabel; }
	}

	public SocialGroupsUIGroupsTableController Table { get; set; }
	public int Index { get; set; }

	public Group Group
	{
		get { return group; }
		set
		{
			group = value;
			SetupUI();
		}
	}
	
	public void SetupUI()
	{
		NameLabel.text = Group.GroupName;
	}

	public void ButtonWasPressed()
	{
		// Pressing the row that is already selected does nothing, so Pressed fires only when the
		// selection changes; Table must be set before any press.
		if (Table.SelectedIndex == Index)
			return;

		Table.SelectedIndex = Index;
		EventUtilities.Notify(Pressed, this);
	}
}
