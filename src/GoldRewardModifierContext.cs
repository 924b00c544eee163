/*
 * Scales the gold a runner is about to receive while the modifier is active. Begin subscribes to
 * the runner's WillGainGoldReward event, and End or Cancel unsubscribes, so the handler runs only
 * between those calls on the same runner.
 */
using UnityEngine;

public class GoldRewardModifierContext: ModifierContext
{

	public GoldRewardModifierContext() {}

	public GoldRewardModifier GoldRewardModifier {
		get {
			return Modifier as GoldRewardModifier;
		}
	}

	#region ModifierContext

	public override void BeginModification (Actor runner) {
		base.BeginModification (runner);
		HandleBeginModification (runner);
	}

	void HandleBeginModification(Actor runner) {
		if (runner == null) {
			return;
		}
		runner.WillGainGoldReward += RunnerWillGainGoldReward;
	}

	void RunnerWillGainGoldReward(Actor runner, CombatGoldContext context) {
		if (runner == null || context == null || GoldRewardModifier == null) {
			return;
		}
		// Rounds down after scaling: an Amount of 15 with a RewardFactor of 1.5 gives floor(22.5)
		// = 22.
		context.Amount = Mathf.FloorToInt (context.Amount * GoldRewardModifier.RewardFactor);
	}

	public override void CancelModification (Actor runner) {
		base.CancelModification (runner);
		HandleCancelModification (runner);
	}

	void HandleCancelModification(Actor runner) {
		if (runner == null) {
			return;
		}
		runner.WillGainGoldReward -= RunnerWillGainGoldReward;
	}

	public override void EndModification (Actor runner) {
		base.EndModification (runner);
		// End reuses the cancel path, since both only detach the handler.
		HandleCancelModification (runner);
	}

	#endregion
}
