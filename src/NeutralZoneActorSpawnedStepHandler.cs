/*
 * Completes the tutorial step the first time a non-null actor is added to the step's neutral zone,
 * then stops listening for further additions.
 */
using UnityEngine;

public class NeutralZoneActorSpawnedStepHandler : StepHandler
{
	public override void StartHandler()
	{
		base.StartHandler();
		if (StepController == null || StepController.NeutralZone == null)
		{
			return;
		}
		StepController.NeutralZone.ActorAdded += ActorWasAdded;
	}

	private void ActorWasAdded(ICombatZone zone, Actor actor)
	{
		if (zone == null || actor == null)
		{
			return;
		}
		StepController.NeutralZone.ActorAdded -= ActorWasAdded;
		CompleteHandler();
	}
}
