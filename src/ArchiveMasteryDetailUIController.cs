/*
 * Popup describing one mastery. SetupUI assigns the mastery, which fills the title, description
 * and icon and fades the panel in, and then shows or hides the activate and remove buttons as
 * asked. Close, activate and remove presses raise events carrying this popup, and the latter two
 * also carry its mastery. The owner decides what each press does.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(TweenAlpha))]
public class ArchiveMasteryDetailUIController : MonoBehaviour
{
	[SerializeField]
	List<UITweener> presentationTweeners;
	
	[SerializeField]
	UISprite imageSprite;
	
	[SerializeField]
	UISprite backgroundSprite;
	
	[SerializeField]
	UILabel titleLabel;
	
	[SerializeField]
	UILabel descriptionLabel;
	
	[SerializeField]
	UILabel activationLabel;
	
	[SerializeField]
	UIButton activationButton;
	
	[SerializeField]
	UILabel removeLabel;
	
	[SerializeField]
	UIButton removeButton;
	
	public event Action<ArchiveMasteryDetailUIController> CloseButtonPressed;
	public event Action<ArchiveMasteryDetailUIController, MasteryArchiveItem> ActivationButtonPressed;
	public event Action<ArchiveMasteryDetailUIController, MasteryArchiveItem> RemoveButtonPressed;

	public List<UITweener> PresentationTweeners
	{
		get { return presentationTweeners; }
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
	
	public UILabel ActivationLabel
	{
		get { return activationLabel; }
	}
	
	public UIButton ActivationButton
	{
		get { return activationButton; }
	}
	
	public UILabel RemoveLabel
	{
		get { return removeLabel; }
	}
	
	public UIButton RemoveButton
	{
		get { return removeButton; }
	}
	
	TweenAlpha fade;
	public TweenAlpha Fade
	{
		get
		{
			return fade != null ? fade : (fade = GetComponent<TweenAlpha>());
		}
	}
	
	MasteryArchiveItem item;
	public MasteryArchiveItem Item
	{
		get { return item; }
		set
		{
			item = value;
			SetupDetailInfo();
		}
	}
	
	/// <summary>
	/// Plays every presentation tweener forward once, on the popup's first active frame.
	/// </summary>
	public void Start()
	{
		PlayPresentationTweeners(true);
	}
	
	void PlayPresentationTweeners(bool forward)
	{
		PresentationTweeners.PlayTweeners(forward);
	}
	
	/// <summary>
	/// Item is assigned before the buttons are toggled, and the assignment runs SetupDetailInfo.
	/// </summary>
	public void SetupUI(MasteryArchiveItem item, bool showActivation, bool showRemove)
	{
		Item = item;
		activationButton.gameObject.SetActive(showActivation);
		removeButton.gameObject.SetActive(showRemove);
	}
	
	/// <summary>
	/// A null Item leaves the popup unfilled and not faded in. IconName is checked only for null,
	/// so an empty name is still applied to the sprite.
	/// </summary>
	public void SetupDetailInfo()
	{
		if (item == null)
		{
			return;
		}
		
		TitleLabel.text = Localization.Get(Item.Title);
		
		DescriptionLabel.text = Localization.Get(Item.Description);
		
		if (Item.IconName != null)
		{
			ImageSprite.spriteName = Item.IconName;
		}
		
		Fade.PlayForward();
	}
	
	public void OnCloseButtonPressed()
	{
		EventUtilities.Notify(CloseButtonPressed, this);
	}
	
	public void OnActivationButtonPressed()
	{
		EventUtilities.Notify(ActivationButtonPressed, this, Item);
	}
	
	public void OnRemoveButtonPressed()
	{
		EventUtilities.Notify(RemoveButtonPressed, this, Item);
	}
}
