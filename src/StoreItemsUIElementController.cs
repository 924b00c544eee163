/*
 * Displays one store item inside a row cell. Assigning Item fills the localized texts, the price,
 * the icon and the background, and schedules an icon resize. A press re-raises Pressed with the
 * item. Cell, Index and Selected are only stored here.
 */
using System;
using UnityEngine;

public class StoreItemsUIElementController : MonoBehaviour
{
	[SerializeField]
	private UIWidget widget;
	[SerializeField]
	private UISprite imageSprite; 
	[SerializeField]
	private UISprite backgroundSprite; 
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel descriptionLabel;
	[SerializeField]
	private UILabel priceLabel;

	private StoreItemConfig item;
	
	public event Action<StoreItemConfig> Pressed;

	private bool selected;

	public UIWidget Widget
	{
		get { return widget; }
	}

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

	public UILabel PriceLabel
	{
		get { return priceLabel; }
	}

	public StoreItemsUICellController Cell { get; set; }
	public int Index { get; set; }

	public StoreItemConfig Item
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

	public void SetupUI()
	{
		TitleLabel.text = Localization.Get(Item.Title);
		DescriptionLabel.text = Localization.Get(Item.Description);
		// Price and currency code are joined with no separator, and the label stays hidden until
		// the store controller reports that it is initialized.
		PriceLabel.text = Item.Price + Item.PriceCurrencyCode;
		PriceLabel.gameObject.SetActive(StoreController.SharedController.IsStoreInitialized);

		if (!string.IsNullOrEmpty(Item.IconName))
		{
			ImageSprite.spriteName = Item.IconName;
			
			// Cancelling first leaves a single pending resize when Item is assigned several times
			// within the tenth of a second.
			CancelInvoke("SetupSpriteUI");
			Invoke("SetupSpriteUI", 0.1f);
		}

		if (!string.IsNullOrEmpty(Item.BackgroundIconName))
		{
			BackgroundSprite.spriteName = Item.BackgroundIconName;
		}
	}

	private void SetupSpriteUI()
	{
		if (ImageSprite == null)
		{
			return;
		}

		UISpriteData atlasSprite = ImageSprite.GetAtlasSprite();
		float aspectRatio = (float) atlasSprite.width / (float) atlasSprite.height;

		// The anchors are set evenly around the centre, so the width equals the aspect ratio times
		// the height: a 100 by 50 atlas sprite at height 40 gives anchors +40 and -40.
		ImageSprite.rightAnchor.absolute = (int)(aspectRatio * ImageSprite.height / 2);
		ImageSprite.leftAnchor.absolute = -(int)(aspectRatio * ImageSprite.height / 2);
	}

	public void ButtonWasPressed()
	{
		EventUtilities.Notify(Pressed, Item);
	}
}
