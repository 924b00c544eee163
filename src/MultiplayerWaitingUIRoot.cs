/*
 * Popup shown during the match search. Start plays its tweeners and records the start time, and
 * Update writes the elapsed time as mm:ss every frame. The cancel button raises
 * CancelButtonPressed, and SetupMatchPreparingUI hides that button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiplayerWaitingUIRoot : MonoBehaviour
{
	[SerializeField]
	private List<UITweener> presentationTweeners;
	public List<UITweener> PresentationTweeners {
		get { return presentationTweeners; }
	}

	[SerializeField]
	private UILabel timePassedLabel;
	public UILabel TimePassedLabel {
		get { return timePassedLabel; }
	}

	[SerializeField]
	private UIButton cancelButton;
	public UIButton CancelButton {
		get { return cancelButton; }
	}

	public event Action<MultiplayerWaitingUIRoot> CancelButtonPressed;

	private DateTime start;

	public void Start()
	{
		PlayPresentationTweeners(true);
		start = DateTime.Now;
	}

	private void PlayPresentationTweeners(bool forward)
	{
		PresentationTweeners.PlayTweeners(forward);
	}

	public void Update()
	{
		if (TimePassedLabel == null) {
			return;
		}

		// Uses the Minutes and Seconds parts of the elapsed time, so whole hours are dropped: 65 s
		// shows "01:05" and 1 h 5 min 7 s shows "05:07".
		var delta = DateTime.Now.Subtract(start);
		// Values under 10 get a leading zero so that both fields always have two digits.
		var minutes = delta.Minutes >= 10 ? delta.Minutes.ToString() : "0" + delta.Minutes;
		var seconds = delta.Seconds >= 10 ? delta.Seconds.ToString() : "0" + delta.Seconds;
		TimePassedLabel.text = minutes +":"+ seconds;
	}

	public void SetupMatchPreparingUI()
	{
		CancelButton.gameObject.SetActive(false);
	}

	public void OnCancelButtonPressed()
	{
		EventUtilities.Notify(CancelButtonPressed, this);
	}
}
