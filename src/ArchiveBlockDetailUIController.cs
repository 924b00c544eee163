/*
 * Fills a block archive detail panel from a BlockArchiveItem. Assigning Item localizes the item's
 * texts, swaps in the sprites it names, sets the three stat fills, and chooses between the unlock
 * button and the tutorial lock. The panel then fades in. A tenth of a second later, the icon's
 * width is fitted to the aspect ratio of its atlas sprite. Pressing unlock only re-raises
 * UnlockItemPressed; the listener does the unlocking.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(TweenAlpha))]
public class ArchiveBlockDetailUIController : MonoBehaviour
{
	public event Action<ArchiveBlockDetailUIController> UnlockItemPressed;
	
	
	[SerializeField]
	private UISprite itemImage;
	[SerializeField]
	private UILabel itemName;
	[SerializeField]
	private UILabel subtitle;
	[SerializeField]
	private UILabel itemDescription;
	[SerializeField]
	private UIButton unlockButton;
	[SerializeField]
	private UILabel unlockCost;
	[SerializeField]
	private UISprite tutorialLock;
	
	[SerializeField]
	private UISprite background;
	
	[SerializeField]
	private UISprite ability;
	[SerializeField]
	private UILabel abilityName;
	[SerializeField]
	private UILabel abilityDescription;
	
	[SerializeField]
	private UISprite weaponValue;
	[SerializeField]
	private UISprite spellValue;
	[SerializeField]
	private UISprite defenceValue;
	
	public UISprite ItemImage
	{
		get { return itemImage; }
	}
	
	public UILabel ItemName
	{
		get { return itemName; }
	}
	
	public UILabel Subtitle
	{
		get { return subtitle; }
	}
	
	public UILabel ItemDescription
	{
		get { return itemDescription; }
	}
	
	public UIButton UnlockButton
	{
		get { return unlockButton; }
	}
	
	public UILabel UnlockCost
	{
		get { return unlockCost; }
	}

	public UISprite TutorialLock
	{
		get { return tutorialLock; }
	}
	
	public UISprite Background
	{
		get { return background; }
	}
	
	public UISprite Ability
	{
		get { return ability; }
	}
	
	public UILabel AbilityName
	{
		get { return abilityName; }
	}
	
	public UILabel AbilityDescription
	{
		get { return abilityDescription; }
	}
	
	public UISprite WeaponValue
	{
		get { return weaponValue; }
	}
	
	public UISprite SpellValue
	{
		get { return spellValue; }
	}
	
	public UISprite DefenceValue
	{
		get { return defenceValue; }
	}
	
	TweenAlpha fade;
	
	public TweenAlpha Fade
	{
		get { return fade ?? (fade = GetComponent<TweenAlpha>()); }
	}
	
	BlockArchiveItem item;
	
	public BlockArchiveItem Item
	{
		get { return item; }
		set
		{
			item = value;
			// Every assignment redraws the panel, and the redraw reads Item's members without a
			// null check.
			SetupDetailInfo();
		}
	}
	
	public void SetupDetailInfo()
	{
		ItemName.text = Localization.Get(Item.Title);
		ItemDescription.text = Localization.Get(Item.Description);
		Subtitle.text = Localization.Get(Item.Subtitle);
		
		AbilityName.text = Localization.Get(Item.AbilityName);
		AbilityDescription.text = Localization.Get(Item.AbilityDescription);
		
		// An empty sprite name leaves the previous sprite in place rather than blanking it.
		if (!string.IsNullOrEmpty(Item.BackgroundIconName))
			Background.spriteName = Item.BackgroundIconName;
		
		if (!string.IsNullOrEmpty(Item.IconName))
		{
			ItemImage.spriteName = Item.IconName;
			var tween = ItemImage.GetComponent<TweenAlpha>();
			if (tween != null)
			{
				// The icon's alpha tween is rewound before playing, so each new item fades in from
				// the start.
				tween.ResetToBeginning();
				tween.PlayForward();
			}
			// Invoked by name after 0.1 seconds, so renaming SetupImageDimensions breaks this
			// without a compile error.
			Invoke("SetupImageDimensions", .1f);
		}
		
		if (!string.IsNullOrEmpty(Item.AbilityIconName))
			Ability.spriteName = Item.AbilityIconName;
		
		WeaponValue.fillAmount = Item.WeaponValue;
		SpellValue.fillAmount = Item.SpellValue;
		DefenceValue.fillAmount = Item.DefenceValue;
		SetUnlock();

		Fade.PlayForward();
	}
	
	void SetupImageDimensions()
	{
		var data = ItemImage.GetAtlasSprite();
		// Keeps the sprite's aspect ratio at the widget's height. For example, a 200 by 100 sprite
		// at height 80 gives a relation of 2, so the anchors are set at +80 and -80, a width of
		// 160.
		float relation = (float)data.width / data.height;

		ItemImage.rightAnchor.absolute = (int)(relation * ItemImage.height / 2);
		ItemImage.leftAnchor.absolute = -(int)(relation * ItemImage.height / 2);
	}
	
	void SetUnlock()
	{
		var level = PlayerAccountController.SharedController.Account.Level;
		var isUnlocked = ArchiveController.SharedController.IsItemUnlocked(Item);
		
		// Below these three account levels, the unlock button is hidden and a still-locked item
		// shows the tutorial lock. At these levels the lock is hidden, and the button with the
		// Valor cost appears only for locked items.
		if (level != PlayerAccount.AccountLevel.UnlockFirstBlocks && level != PlayerAccount.AccountLevel.UnlockSecondBlocks && level != PlayerAccount.AccountLevel.Unlocked)
		{
			UnlockButton.gameObject.SetActive(false);
			TutorialLock.gameObject.SetActive(!isUnlocked);
		}
		else
		{
			TutorialLock.gameObject.SetActive(false);
			if (!isUnlocked)
			{
				UnlockCost.text = Item.ValorCost.ToString();
				UnlockButton.gameObject.SetActive(true);
			}
			else
				UnlockButton.gameObject.SetActive(false);
		}
	}
	
	public void OnUnlockItemPressed()
	{
		EventUtilities.Notify(UnlockItemPressed, this);
	}
}
