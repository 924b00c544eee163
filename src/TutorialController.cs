/*
 * Tracks progress through an inspector-ordered list of tutorial steps with currentStepIndex and
 * raises events as the sequence and each step begin and end. BeginNextStep does nothing here, so
 * starting and wiring the next step is left to a subclass override. CurrentStepCompleted advances
 * the index and calls BeginNextStep again, and StepSequenceDidEnd ends the sequence once the index
 * passes the last step.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour
{
	[SerializeField] private List<TutorialStepController> steps;
	[SerializeField] private TutorialUIController tutorialUIController;

	protected int currentStepIndex = 0;

	public event System.Action<TutorialController> SequenceBegan;
	public event System.Action<TutorialController> SequenceEnded;
	public event System.Action<TutorialController, TutorialStepController> StepStarted;
	public event System.Action<TutorialController, TutorialStepController> StepCompleted;

	#region Properties
	public List<TutorialStepController> Steps
	{
		get
		{
			return steps;
		}
	}
	
	public TutorialUIController TutorialUIController
	{
		get
		{
			return tutorialUIController;
		}
		set
		{
			tutorialUIController = value;
		}
	}
	#endregion

	#region Public Methods
	public void BeginSequence()
	{
		this.Notify(SequenceBegan);
		BeginNextStep();
	}

	public virtual void BeginNextStep()
	{
	}

	public void SetStepWidget(TutorialStepController step)
	{
		// Finds the UI config whose TutorialStepControllerName equals the step's GameObject name.
		// The first match wins, and assigning it starts the step's begin handler.
		if (TutorialUIController.UIRoot.StepsConfigs == null || TutorialUIController.UIRoot.StepsConfigs.Count == 0)
		{
			return;
		}
		foreach (var stepsConfig in TutorialUIController.UIRoot.StepsConfigs)
		{
			if (stepsConfig.TutorialStepControllerName == step.gameObject.name)
			{
				step.StepUIController = stepsConfig.TutorialStepUIController;
				break;
			}
		}
	}

	public void CurrentStepStarted(TutorialStepController step)
	{
		if (step == null || step != Steps[currentStepIndex])
		{
			return;
		}
		step.StepCompleted -= CurrentStepStarted;
		this.Notify(StepStarted, step);
	}
	
	public void CurrentStepCompleted(TutorialStepController step)
	{
		// Completion events from any step other than the current one are ignored.
		if (step == null || step != Steps[currentStepIndex])
		{
			return;
		}
		step.StepCompleted -= CurrentStepCompleted;
		this.Notify(StepCompleted, step);
		currentStepIndex++;
		BeginNextStep();
	}

	public bool StepSequenceDidEnd()
	{
		// With 3 steps, an index of 3 means none are left, so the sequence ends and true is
		// returned.
		bool      stepsLeft = Steps.Count > currentStepIndex;

		if (!stepsLeft)
		{
			EndSequence();
		}
		return !stepsLeft;
	}

	public void EndSequence()
	{
		if (TutorialUIController == null)
		{
			return;
		}
		currentStepIndex = -1;
		this.Notify(SequenceEnded);
		if (TutorialUIController == null)
		{
			return;
		}
		TutorialUIController.gameObject.SetActive(false);
		TutorialUIController.UIRoot.gameObject.SetActive(false);
	}
	#endregion
}
