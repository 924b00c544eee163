/*
 * Base class for tutorial step conditions. Assigning StepController schedules StartHandler after
 * Delay seconds of Unity's scaled time. Subclasses subscribe to a game or UI event there and call
 * CompleteHandler when it fires, which raises HandlerCompleted.
 */
using UnityEngine;

public class StepHandler : MonoBehaviour
{
	[SerializeField] private float delay;

	[SerializeField] private bool completeAfterTimeout;
	[SerializeField] private float timeout;

	private TutorialStepController stepController;

	public event System.Action<StepHandler> HandlerCompleted;

	public float Delay
	{
		get
		{
			return delay;
		}
	}

	public bool CompleteAfterTimeout
	{
		get
		{
			return completeAfterTimeout;
		}
	}

	public float Timeout
	{
		get
		{
			return timeout;
		}
	}

	public TutorialStepController StepController
	{
		set
		{
			stepController = value;
			WaitForDelay();
		}
		get
		{
			return stepController;
		}
	}

	#region Public Methods
	public void WaitForDelay()
	{
		// Cancelling first means that reassigning the controller restarts the delay instead of
		// queueing a second start.
		CancelInvoke("StartHandler");
		Invoke("StartHandler", Delay);
	}

	public virtual void StartHandler()
	{
		if (CompleteAfterTimeout)
		{
			CancelInvoke("CompleteHandler");
			// Lets the step finish after Timeout seconds even if the awaited event never happens.
			Invoke("CompleteHandler", Timeout);
		}
	}

	public virtual void CompleteHandler()
	{
		// Drops any pending timeout, so an event-driven completion is not followed by a second
		// one.
		CancelInvoke("CompleteHandler");
		this.Notify(HandlerCompleted);
	}
	#endregion
}
