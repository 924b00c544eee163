/*
 * Shows one news item's title and description, plays its presentation tweeners forward on Start,
 * and reports the close button as an event carrying this root.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(UIRoot))]
public class NewsDetailUIRoot : MonoBehaviour
{
	/// <summary>
	/// The listed tweeners are played together; Start passes true to play them forward.
	/// </summary>
	[SerializeField] private List<UITweener> presentationTweeners = default;
	[SerializeField] private UISprite imageSprite = default;
	[SerializeField] private UILabel titleLabel = default;
	[SerializeField] private UILabel descriptionLabel = default;
	
	public event Action<NewsDetailUIRoot> CloseButtonPressed = default;

	public List<UITweener> PresentationTweeners { get { return presentationTweeners; } }
	public UISprite ImageSprite { get { return imageSprite; } }
	public UILabel TitleLabel { get { return titleLabel; } }
	public UILabel DescriptionLabel { get { return descriptionLabel; } }

	private UIRoot root = default(UIRoot);
	/// <summary>
	/// Caches the required UIRoot on first access.
	/// </summary>
	public UIRoot Root { get { if (root == null) { root = GetComponent<UIRoot>(); } return root; } }
	
	public void Start()
	{
		PlayPresentationTweeners(true);
	}

	private void PlayPresentationTweeners(bool forward)
	{
		PresentationTweeners.PlayTweeners(forward);
	}

	public void SetupUI(NewsItem element)
	{
		// element must not be null, since its Title and Description are read directly.
		TitleLabel.text = element.Title; 
		DescriptionLabel.text = element.Description;

	}

	public void OnCloseButtonPressed()
	{
		EventUtilities.Notify(CloseButtonPressed, this);
	}


}
