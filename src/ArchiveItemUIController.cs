/*
 * Drives one cell of the archive list. Assigning Item fills the title, either the valor cost or
 * the unlocked state, the background and the icon, then resizes the icon to its atlas aspect ratio
 * a moment later. Table, Index and Selected only store what callers set. Pressing the cell's
 * button raises Pressed with this cell.
 */
using UnityEngine;
using System;

public class ArchiveItemUIController : MonoBehaviour
{
	[SerializeField]
	UISprite background;
	[SerializeField]
	UISprite imageSprite;
	[SerializeField]
	UILabel titleLabel;
	[SerializeField]
	UILabel costLabel;
	[SerializeField]
	UISprite valorIcon;
	[SerializeField]
	UISprite unlockIcon;
	[SerializeField]
	UISprite masteryLevelSprite;
	
	public event Action<ArchiveItemUIController> Pressed;
	
	public UISprite Background
	{
		get { return background; }
	}
	public UISprite ImageSprite
	{
		get { return imageSprite; }
	}
	public UILabel TitleLabel
	{
		get { return titleLabel; }
	}
	public UILabel CostLabel
	{
		get { return costLabel; }
	}
	public UISprite ValorIcon
	{
		get { return valorIcon; }
	}
	public UISprite UnlockIcon
	{
		get { return unlockIcon; }
	}
	public UISprite MasteryLevelSprite
	{
		get { return masteryLevelSprite; }
	}
	
	public ArchiveTableUIController Table { get; set; }
	
	public int Index { get; set; }
	
	BlockArchiveItem item;
	public BlockArchiveItem Item
	{
		get { return item; }
		set
		{
			item = value;
			SetupUI();
		}
	}
	
	bool selected;
	public bool Selected
	{
		get { return selected; }
		set { selected = value; }
	}

	/// <summary>
	/// Item must be non-null here. The title is passed through Localization, and the icon's fade
	/// restarts from its beginning each time a new item is assigned.
	/// </summary>
	void SetupUI()
	{
		TitleLabel.text = Localization.Get(Item.Title);

		SetUnlockedLabel();

		if (!String.IsNullOrEmpty(Item.BackgroundIconName))
		{
			Background.spriteName = Item.BackgroundIconName;
		}
		if (!String.IsNullOrEmpty(Item.IconName))
		{
			ImageSprite.spriteName = Item.IconName;
			TweenAlpha fade = ImageSprite.GetComponent<TweenAlpha>();
			if (fade != null)
			{
				fade.ResetToBeginning();
				fade.PlayForward();
			}
			// Invoke finds the method by its name after 0.1 s, so renaming SetupImageDimensions
			// breaks this call without any compile error.
			Invoke("SetupImageDimensions", 0.1f);
		}
	}
	
	/// <summary>
	/// Centres the icon by setting its right and left anchor offsets to plus and minus half the
	/// width that matches the atlas aspect ratio. For example, a 200x100 atlas sprite shown at
	/// height 80 gives aspect 2 and offsets of +80 and -80, a width of 160.
	/// </summary>
	void SetupImageDimensions()
	{
		UISpriteData atlasSprite = ImageSprite.GetAtlasSprite();
		float aspectRatio = ((float)atlasSprite.width) / atlasSprite.height;
		ImageSprite.rightAnchor.absolute = (int)(aspectRatio * ImageSprite.height / 2);
		ImageSprite.leftAnchor.absolute = -(int)(aspectRatio * ImageSprite.height / 2);
	}

	/// <summary>
	/// Locked items show their valor cost together with the valor and unlock icons, and unlocked
	/// items hide all three.
	/// </summary>
	void SetUnlockedLabel()
	{
		if (!ArchiveController.SharedController.IsItemUnlocked(Item))
		{
			CostLabel.text = Item.ValorCost.ToString();
			CostLabel.gameObject.SetActive(true);
			valorIcon.gameObject.SetActive(true);
			unlockIcon.gameObject.SetActive(true);

		}
		else
		{
			CostLabel.gameObject.SetActive(false);
			valorIcon.gameObject.SetActive(false);
			unlockIcon.gameObject.SetActive(false);

		}
	}
	
	public void ButtonWasPressed()
	{
		EventUtilities.Notify(Pressed, this);
	}
}
