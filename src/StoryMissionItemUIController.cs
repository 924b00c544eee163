/*
 * List row for a story mission. Assigning Item shows the localized title and the background, and
 * shows the lock icon while the player's account entry for that mission is not unlocked. Presses
 * are raised through Pressed for the owning table to handle, and Selected is only stored.
 */
using System;
using UnityEngine;

public class StoryMissionItemUIController : MonoBehaviour
{
	[SerializeField]
	private UISprite background;
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UISprite unlockIcon;

	private StoryMissionItem item;

	private bool selected;

	public event Action<StoryMissionItemUIController> Pressed;

	public UISprite Background
	{
		get { return background; }
	}

	public UILabel TitleLabel
	{
		get { return titleLabel; }
	}

	public UISprite UnlockIcon
	{
		get { return unlockIcon; }
	}

	public StoryMissionTableUIController Table { get; set; }
	public int Index { get; set; }

	public StoryMissionItem Item
	{
		get { return item; }
		set
		{
			item = value;
			SetupUI();
		}
	}

	public bool Selected
	{
		get { return selected; }
		set { selected = value; }
	}


	private void SetupUI()
	{
		TitleLabel.text = Localization.Get(Item.Title);

		if (!string.IsNullOrEmpty(Item.BackgroundIconName))
		{
			Background.spriteName = Item.BackgroundIconName;
		}

		PlayerAccount account = PlayerAccountController.SharedController.Account;
		StoryMissionEntry entry = account.GetStoryMissionEntry(Item);

		// SetupUI runs only from the Item setter, so after a mission unlocks the row shows it only
		// once Item is assigned again.
		UnlockIcon.gameObject.SetActive(!entry.Unlocked);
	}

	public void ButtonWasPressed()
	{
		EventUtilities.Notify(Pressed, this);
	}
}
