/*
 * Detail panel for one story mission. Assigning Item fills the localized title and description,
 * swaps the background when a name is given, shows the play button only for unlocked missions and
 * fades the panel in. The play button plays the menu select sound and then raises
 * PlayMissionPressed with this panel.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(TweenAlpha))]
public class StoryMissionDetailUIController : MonoBehaviour
{
	[SerializeField]
	private UILabel itemName;
	[SerializeField]
	private UILabel itemDescription;
	[SerializeField]
	private UIButton playButton;
	[SerializeField]
	private UISprite background;

	private TweenAlpha fade;

	private StoryMissionItem item;

	public event Action<StoryMissionDetailUIController> PlayMissionPressed;

	public UILabel ItemName
	{
		get { return itemName; }
	}

	public UILabel ItemDescription
	{
		get { return itemDescription; }
	}

	public UIButton PlayButton
	{
		get { return playButton; }
	}

	public UISprite Background
	{
		get { return background; }
	}

	public TweenAlpha Fade
	{
		// RequireComponent guarantees the tween exists, so the lookup runs once and the result is
		// cached.
		get { return fade ?? (fade = GetComponent<TweenAlpha>()); }
	}

	public StoryMissionItem Item
	{
		get { return item; }
		set
		{
			item = value;
			SetupDetailInfo();
		}
	}

	public void SetupDetailInfo()
	{
		ItemName.text = Localization.Get(Item.Title);
		ItemDescription.text = Localization.Get(Item.Description);
		
		if (!string.IsNullOrEmpty(Item.BackgroundIconName))
		{
			Background.spriteName = Item.BackgroundIconName;
		}
		
		// Unlock state comes from the story missions controller, so the button reflects it only as
		// of the last Item assignment.
		bool unlocked = StoryMissionsController.SharedController.IsItemUnlocked(Item);
		PlayButton.gameObject.SetActive(unlocked);
		
		Fade.PlayForward();
	}

	public void OnPlayMissionPressed()
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		
		EventUtilities.Notify(PlayMissionPressed, this);
	}
}
