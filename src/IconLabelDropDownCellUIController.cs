/*
 * Drop-down cell that shows its item's sprite and localized title. It switches its background and
 * button sprites between a selected and an unselected sprite name.
 */
using UnityEngine;

public class IconLabelDropDownCellUIController : UIDropDownCellController
{
	[SerializeField]
	private UISprite imageSprite = null;
	public UISprite ImageSprite
	{
		get
		{
			return imageSprite;
		}
	}
	
	[SerializeField]
	private UILabel titleLabel = null;
	public UILabel TitleLabel
	{
		get
		{
			return titleLabel;
		}
	}
	
	[SerializeField]
	private UISprite background = null;
	public UISprite Background
	{
		get
		{
			return background;
		}
	}
	
	[SerializeField]
	private UIButton button = null;
	public UIButton Button
	{
		get
		{
			return button;
		}
	}
	
	[SerializeField]
	private string selectedSpriteName = null;
	public string SelectedSpriteName
	{
		get
		{
			return selectedSpriteName;
		}
	}
	
	[SerializeField]
	private string unselectedSpriteName = null;
	public string UnselectedSpriteName
	{
		get
		{
			return unselectedSpriteName;
		}
	}
	
	public override void SetupUI ()
	{
		base.SetupUI ();
		
		// A null or empty sprite name leaves the sprite that is already set unchanged.
		if (!string.IsNullOrEmpty(Item.SpriteName))
		{
			ImageSprite.spriteName = Item.SpriteName;	
		}
		
		TitleLabel.text = Localization.Get(Item.Title);
	}
	
	public override void SetupSelected (bool isActive)
	{
		base.SetupSelected (isActive);
		
		// The same name goes to the button's normalSprite, so the idle button matches the
		// background; e.g. isActive true uses SelectedSpriteName for both.
		string spriteName = isActive ? SelectedSpriteName : UnselectedSpriteName;
		Background.spriteName = spriteName;
		Button.normalSprite = spriteName;
	}
}
