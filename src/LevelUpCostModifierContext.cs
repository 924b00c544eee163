/*
 * While active, hooks the runner's WillComputeLevelUpCost event and writes the modifier's
 * CostFactor into the cost attribute each time the cost is computed. Begin subscribes, and End or
 * Cancel unsubscribes from the same runner.
 */
using UnityEngine;

public class LevelUpCostModifierContext: ModifierContext
{

	public LevelUpCostModifierContext() {}

	LevelUpCostModifier LevelUpCostModifier {
		get {
			return Modifier as LevelUpCostModifier;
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
		runner.WillComputeLevelUpCost += RunnerWillComputeLevelUpCost;
	}

	void RunnerWillComputeLevelUpCost(Actor runner, FloatLinearAttribute levelUpCostAttribute) {
		if (runner == null || levelUpCostAttribute == null || LevelUpCostModifier == null) {
			return;
		}
		// The factor is keyed by the modifier's object name, so modifiers with the same name write
		// under the same key on the cost attribute.
		levelUpCostAttribute.SetFactor (LevelUpCostModifier.name, LevelUpCostModifier.CostFactor);
	}

	public override void CancelModification (Actor runner) {
		base.CancelModification (runner);
		HandleCancelModification (runner);
	}

	void HandleCancelModification(Actor runner) {
		if (runner == null) {
			return;
		}
		runner.WillComputeLevelUpCost -= RunnerWillComputeLevelUpCost;
	}

	public override void EndModification (Actor runner) {
		base.EndModification (runner);
		HandleCancelModification (runner);
	}

	#endregion
}
