/*
 * Drives the detail panel for a single store item. SetupUI fills its labels and sprites, then sets
 * the visibility of the price button, tutorial lock, unlocked marker and unavailable marker. It
 * bases these on archive unlock state, tutorial progress and store initialization. Start plays the
 * presentation tweens forward. The close and buy handlers raise events that the owning controller
 * answers, and that controller reads back Element to make the purchase.
 */
using System;
using System.Collections.Generic;

[UnityEngine.RequireComponent( typeof(UIRoot) )]
public class StoreDetailUIRoot : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private List<UITweener> presentationTweeners;
	[UnityEngine.SerializeField]
	private UISprite imageSprite;
	[UnityEngine.SerializeField]
	private UISprite backgroundSprite;
	[UnityEngine.SerializeField]
	private UILabel titleLabel;
	[UnityEngine.SerializeField]
	private UILabel descriptionLabel;
	[UnityEngine.SerializeField]
	private UIButton priceButton;
	[UnityEngine.SerializeField]
	private UILabel priceLabel;
	[UnityEngine.SerializeField]
	private UIWidget alreadyUnlocked;
	[UnityEngine.SerializeField]
	private UIWidget unavailable;
	[UnityEngine.SerializeField]
	private UIWidget tutorialLock;

	public event Action<StoreDetailUIRoot> CloseButtonPressed;
	public event Action<StoreDetailUIRoot> BuyButtonPressed;

	/// <summary>
	/// Filled lazily by Root. RequireComponent ensures the component is there to find.
	/// </summary>
	private UIRoot root;
	
	public List<UITweener> PresentationTweeners
	{
		get
		{
			return this.presentationTweeners;
		}
	}
	
	public UISprite ImageSprite 
	{
		get 
		{
			return this.imageSprite;
		}
	}
	
	public UISprite BackgroundSprite 
	{
		get 
		{
			return this.backgroundSprite;
		}
	}

	public UILabel TitleLabel 
	{
		get 
		{
			return this.titleLabel;
		}
	}

	public UILabel DescriptionLabel 
	{
		get 
		{
			return this.descriptionLabel;
		}
	}
	
	public UIButton PriceButton
	{
		get 
		{
			return this.priceButton;
		}
	}

	public UILabel PriceLabel 
	{
		get 
		{
			return this.priceLabel;
		}
	}

	public UIWidget AlreadyUnlocked 
	{
		get
		{
			return this.alreadyUnlocked;
		}
	}

	public UIWidget Unavailable 
	{
		get
		{
			return this.unavailable;
		}
	}

	public UIWidget TutorialLock 
	{
		get
		{
			return this.tutorialLock;
		}
	}

	public UIRoot Root
	{
		get
		{
			if( this.root == null )
			{
				this.root = this.GetComponent<UIRoot>();
			}
			return this.root;
		}
	}

	/// <summary>
	/// Set by SetupUI and read by StoreUIController when Buy is pressed.
	/// </summary>
	public StoreItemConfig Element { get; set; }

	public void Start()
	{
		// The presentation tweens run forward once, when the panel first starts.
		this.PlayPresentationTweeners(true);
	}

	private void PlayPresentationTweeners( bool forward )
	{
		UIExtensions.PlayTweeners(this.PresentationTweeners, forward);
	}
	
	public void SetupUI( StoreItemConfig element )
	{
		this.Element = element;

		this.TitleLabel.text = Localization.Get( element.Title );
		this.DescriptionLabel.text = Localization.Get( element.Description );
		
		// Price and currency code are joined with no separator in between.
		this.PriceLabel.text = element.Price + element.PriceCurrencyCode;

		// An empty or null name keeps whatever sprite the prefab already has.
		if( !string.IsNullOrEmpty(element.BackgroundIconName) )
		{
			this.BackgroundSprite.spriteName = element.BackgroundIconName;
		}

		if( !string.IsNullOrEmpty(element.IconName) )
		{
			this.ImageSprite.spriteName = element.IconName;

			// SetupImageDimensions runs 0.1 seconds later. Because Invoke looks the method up by
			// name, renaming that method silently stops the resize.
			this.Invoke("SetupImageDimensions", 0.1f);
		}
			
		// Starts true, so an item with no identifiers counts as unlocked. A single locked
		// identifier makes it false.
		bool unlocked = true;

		foreach( string identifier in element.UnlockedCollectionItemIdentifiers )
		{
			BlockArchiveItem blockItem = ArchiveController.SharedController.GetBlockItem( identifier );
			unlocked &= ArchiveController.SharedController.IsItemUnlocked( blockItem );
		}

		bool tutorialFinished = PlayerAccountController.SharedController.IsTutorialFinished();

		// The price button is hidden if the tutorial is unfinished, the item is unlocked, or the
		// store is not initialized. The tutorial lock shows only when the tutorial is unfinished
		// and the item is still locked. The branch never shows the button again.
		if( !tutorialFinished || unlocked || !StoreController.SharedController.IsStoreInitialized )
		{
			this.PriceButton.gameObject.SetActive( false );
			this.TutorialLock.gameObject.SetActive( !tutorialFinished && !unlocked );
		}

		this.AlreadyUnlocked.gameObject.SetActive( unlocked );

		//If Store is not initialized this packages are not available to be displayed, but must be shown as already unlocked
		bool isUnavailable = !StoreController.SharedController.IsStoreInitialized && !unlocked;
		// For example, a locked item while the store is uninitialized gets the unavailable marker.
		// An unlocked item shows only the unlocked marker.
		this.Unavailable.gameObject.SetActive( isUnavailable );
	}

	private void SetupImageDimensions()
	{
		UISpriteData sprite = this.ImageSprite.GetAtlasSprite();
		// Aspect ratio of the atlas sprite, width divided by height.
		float ratio = (float)sprite.width / (float)sprite.height;
		
		// The anchors are set to plus and minus half the scaled width. For example, a 200×100
		// sprite gives a ratio of 2. At height 80 the anchors become +80 and −80, so the width is
		// 160. The int casts truncate.
		this.ImageSprite.rightAnchor.absolute = (int)(ratio * this.ImageSprite.height / 2.0f);
		this.ImageSprite.leftAnchor.absolute = - (int)(ratio * this.ImageSprite.height / 2.0f);
	}

	public void OnCloseButtonPressed()
	{
		EventUtilities.Notify(this.CloseButtonPressed, this);
	}

	public void OnBuyButtonPressed()
	{
		EventUtilities.Notify(this.BuyButtonPressed, this);
	}
}
