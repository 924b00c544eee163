/*
 * Selectable friend row: assigning User fills the name, the localized state and the state color,
 * and a press records Index as the table's SelectedIndex before raising Pressed with this row.
 * Table and Index must be set before the row can be pressed.
 */
using UnityEngine;
using System;

public class SocialUIUserController : MonoBehaviour
{
	[SerializeField]
	private UISprite background;
	[SerializeField]
	private UISprite imageSprite;
	[SerializeField]
	private UILabel usernameLabel;
	[SerializeField]
	private UILabel stateLabel;

	private User user;

	public event Action<SocialUIUserController> Pressed;

	public UISprite Background
	{
		get { return background; }
	}

	public UISprite ImageSprite
	{
		get { return imageSprite; }
	}

	public UILabel UsernameLabel
	{
		get { return usernameLabel; }
	}

	public UILabel StateLabel
	{
		get { return stateLabel; }
	}

	public SocialFriendsUIFriendsTableController Table { get; set; }
	public int Index { get; set; }

	public User User
	{
		get { return user; }
		set
		{
			user = value;
			SetupUI();
		}
	}
	
	public void SetupUI()
	{
		UsernameLabel.text = User.Username;
		StateLabel.text = Localization.Get(User.State);
		
		SetLabelColor();
	}
	
	private void SetLabelColor()
	{
		// A state outside these three leaves the label in the color chosen for the previous user.
		if (User.State == "Online")
		{
			StateLabel.color = Color.green;
		}
		else if (User.State == "Busy")
		{
			StateLabel.color = Color.yellow;
		}
		else if (User.State == "Offline")
		{
			StateLabel.color = Color.red;
		}
	}

	public void ButtonWasPressed()
	{
		// Pressing the row that is already selected is ignored, so listeners only hear about
		// selection changes.
		if (Table.SelectedIndex == Index)
			return;
	
		Table.SelectedIndex = Index;
		EventUtilities.Notify(Pressed, this);
	}
}
