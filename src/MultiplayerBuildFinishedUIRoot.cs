/*
 * Screen that plays its presentation tweeners forward on start. When its continue handler runs, it
 * plays the menu cancel sound and raises ContinueButtonPressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerBuildFinishedUIRoot : MonoBehaviour 
{
	[SerializeField]
	private List<UITweener> presentationTweeners = null;
	public List<UITweener> PresentationTweeners
	{
		get
		{
			return presentationTweeners;
		}
	}
	
	public event System.Action<MultiplayerBuildFinishedUIRoot> ContinueButtonPressed;
	
	public void Start()
	{
		PlayPresentationTweeners (true);
	}

	private void PlayPresentationTweeners(bool forward)
	{
		PresentationTweeners.PlayTweeners (forward);
	}

	public void OnContinueButtonPressed()
	{
		// The continue press uses the cancel sound, not the select sound.
		MusicController.SharedController.PlayMenuCancelSFX();
		if (ContinueButtonPressed != null)
		{
			ContinueButtonPressed(this);	
		}
	}
}
