/*
 * Member row that shows a username and tints a state sprite by presence. Table and Index are only
 * stored for the owning members table, and assigning User redraws the row.
 */
using UnityEngine;
using System;

public class SocialUIMemberController : MonoBehaviour
{
	[SerializeField]
	private UISprite stateSprite;
	[SerializeField]
	private UILabel usernameLabel;

	private User user;

	public UISprite StateSprite
	{
		get { return stateSprite; }
	}

	public UILabel UsernameLabel
	{
		get { return usernameLabel; }
	}

	public SocialGroupsUIMembersTableController Table { get; set; }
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
		SetStateColor();
	}

	private void SetStateColor()
	{
		// Only the exact strings Online, Busy and Offline change the sprite color; any other state
		// keeps the tint set for the previous user.
		if (User.State == "Online")
		{
			StateSprite.color = Color.green;
		}
		else if (User.State == "Busy")
		{
			StateSprite.color = Color.yellow;
		}
		else if (User.State == "Offline")
		{
			StateSprite.color = Color.red;
		}
	}
}
