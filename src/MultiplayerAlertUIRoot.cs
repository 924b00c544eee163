/*
 * Alert dialog that plays its presentation tweeners on start. SetupUI fills it with a title,
 * message, button text, close button visibility and the handler for its main button. If no handler
 * is given, the main button falls back to the delegates subscribed to CloseButtonPressed at that
 * moment, so both buttons then close the alert. Each button plays its own menu sound before its
 * handler runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerAlertUIRoot :MonoBehaviour 
{
	private Action<MultiplayerAlertUIRoot> alertButtonPressHandler = null;
	public event System.Action<MultiplayerAlertUIRoot> CloseButtonPressed;

	[SerializeField]
	private List<UITweener> presentationTweeners = null;
	public List<UITweener> PresentationTweeners
	{
		get
		{
			return presentationTweeners;
		}
	}
	
	[SerializeField]
	private UILabel title = null;
	public UILabel Title
	{
		get
		{
			return title;
		}
	}
	
	[SerializeField]
	private UILabel message = null;
	public UILabel Message
	{
		get
		{
			return message;
		}
	}
	
	[SerializeField]
	private UILabel buttonLabel = null;
	public UILabel ButtonLabel
	{
		get
		{
			return buttonLabel;
		}
	}
	
	[SerializeField]
	private UIButton closeButton = null;
	public UIButton CloseButton
	{
		get
		{
			return closeButton;
		}
	}
	
	private bool shouldShowXButton = false;
	public bool ShouldShowXButton
	{
		get
		{
			return shouldShowXButton;
		}
		set
		{
			shouldShowXButton = value;
			// The setter also shows or hides the close button.
			CloseButton.gameObject.SetActive(shouldShowXButton);
		}
	}

	public void Start()
	{
		PlayPresentationTweeners (true);
	}

	private void PlayPresentationTweeners(bool forward)
	{
		PresentationTweeners.PlayTweeners (forward);
	}

	public void SetupUI(string title, string message, string buttonText, bool shouldShowCloseButton, Action<MultiplayerAlertUIRoot> buttonPressHandler)
	{
		// Without a message label nothing is set, not even the stored handler.
		if (Message == null)
		{
			return;	
		}
		
		ShouldShowXButton = shouldShowCloseButton;
		Title.text = title;
		Message.text = message;
		ButtonLabel.text = buttonText;
		// The event's delegate list is captured at this moment, so close subscribers added after
		// SetupUI are not called by the main button.
		alertButtonPressHandler = buttonPressHandler == null ? CloseButtonPressed : buttonPressHandler;
	}

	public void OnAlertButtonPressed()
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		if (alertButtonPressHandler != null)
		{
			alertButtonPressHandler(this);	
		}
	}
	
	public void OnCloseButtonPressed()
	{
		MusicController.SharedController.PlayMenuCancelSFX();
		if (CloseButtonPressed != null)
		{
			CloseButtonPressed(this);	
		}
	}
}
