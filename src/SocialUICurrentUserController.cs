/*
 * Shows one user's name, localized state text and a state color on serialized NGUI widgets, and
 * assigning User redraws all of them at once through SetupUI, so User must not be null when it is
 * set.
 */
using UnityEngine;

public class SocialUICurrentUserController : MonoBehaviour
{
	[SerializeField]
	private UISprite imageSprite;
	[SerializeField]
	private UILabel usernameLabel;
	[SerializeField]
	private UILabel stateLabel;
	
	private User user;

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
		// Matching is exact and case-sensitive, and a state other than these three leaves the
		// label with whatever color it already had.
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
}
