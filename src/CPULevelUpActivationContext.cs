/*
 * Pending CPU block level-up that asks the coordinator to level its block once elapsed time
 * reaches the delay.
 */
using UnityEngine;

public class CPULevelUpActivationContext : CPUActivationContext
{
	Block block;

	public CPULevelUpActivationContext (CPUTurretInputCoordinator coordinator, Block block, float delay)
	{
		this.Coordinator = coordinator;
		this.Block = block;
		this.Timer = delay;
		this.timeElapsed = 0f;
	}

	public Block Block {
		get {
			return block;
		}
		set {
			block = value;
		}
	}

	public override void ActivateIfNeeded ()
	{
		base.ActivateIfNeeded();

		// If the block or coordinator is missing, nothing happens and the context stays queued.
		if (Block == null || Coordinator == null) {
			return;
		}

		if (timeElapsed >= Timer) {
			Coordinator.LevelUpBlock(this, Block);
		}
	}
}
