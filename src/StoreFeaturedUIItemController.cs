/*
 * Displays one featured store item. Assigning Item localizes the title and description, swaps the
 * background and icon sprites when names are given, replays the image fade and, a tenth of a
 * second later, resizes the image to the atlas sprite's proportions. A press re-raises Pressed
 * with the item.
 */
using UnityEngine;
using System;

public class StoreFeaturedUIItemController : MonoBehaviour
{
	[SerializeField]
	private UISprite imageSprite;
	[SerializeField]
	private UISprite backgroundSprite;
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel descriptionLabel;

	private StoreItemConfig item;

	public event Action<StoreItemConfig> Pressed;

	public UISprite ImageSprite
	{
		get { return imageSprite; }
	}

	public UISprite BackgroundSprite
	{
		get { return backgroundSprite; }
	}

	public UILabel TitleLabel
	{
		get { return titleLabel; }
	}

	public UILabel DescriptionLabel
	{
		get { return descriptionLabel; }
	}

	public StoreItemConfig Item
	{
		get { return item; }
		set
		{
			item = value;
			SetupUI();
		}
	}

	public int Index { get; set; }

	public void SetupUI()
	{
		TitleLabel.text = Localization.Get(Item.Title);
		DescriptionLabel.text = Localization.Get(Item.Description);
		
		// An empty background or icon name keeps the sprite that is already shown.
		if (!string.IsNullOrEmpty(Item.BackgroundIconName))
		{
			BackgroundSprite.spriteName = Item.BackgroundIconName;
		}

		if (!string.IsNullOrEmpty(Item.IconName))
		{
			ImageSprite.spriteName = Item.IconName;
			
			TweenAlpha tweener = ImageSprite.GetComponent<TweenAlpha>();
			if (tweener != null)
			{
				// Resetting before playing restarts the fade from its start value each time a new
				// icon is set.
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
			
			Invoke("SetupImageDimensions", 0.1f);
		}
	}

	private void SetupImageDimensions()
	{
		UISpriteData atlasSprite = ImageSprite.GetAtlasSprite();
		float aspectRatio = (float) atlasSprite.width / (float) atlasSprite.height;
		
		// Width follows from the current height: an atlas sprite of 300 by 150 gives ratio 2, so
		// at height 60 the anchors become +60 and -60, a width of 120 centred on the anchor
		// target.
		ImageSprite.rightAnchor.absolute = (int)(aspectRatio * ImageSprite.height / 2);
		ImageSprite.leftAnchor.absolute = -(int)(aspectRatio * ImageSprite.height / 2);
	}

	public void ButtonWasPressed()
	{
		EventUtilities.Notify(Pressed, Item);
	}
}
