/*
 * Adds interactive blocks one at a time, each after a delay that starts when the previous builder
 * reports progress, until the turret reaches the block limit. Starting blocks are matched by name
 * against the auto block prefabs and cannot be removed.
 */
using UnityEngine;

public class AlternateAutoTurretBuilder : TurretBuilder
{
	[SerializeField] private int maxNumberOfBlocks;
	public int MaxNumberOfBlocks
	{
		get
		{
			return maxNumberOfBlocks;
		}
	}
	
	[SerializeField] private float delay;
	public float Delay
	{
		get
		{
			return delay;
		}
	}
	
	private int actualInteractiveIndex;

	public override void TurretBlocksBuildingDidFinish()
	{
	}
	
	public override void ListenedBuilderBuildingProgressed(Builder builder)
	{
		if (builder == null ||
			builder != PreviousBuilder ||
			InteractiveBlockPrefabs.Count <= actualInteractiveIndex)
		{
			return;
		}
		// Invoke finds AddNextBlock by its name string, so renaming that method stops the
		// scheduling. Each progress event queues one block.
		Invoke("AddNextBlock", Delay);
	}

	private void AddNextBlock()
	{
		// Checked again because several calls can be queued before the index runs past the list.
		if (InteractiveBlockPrefabs.Count <= actualInteractiveIndex)
		{
			return;
		}
		AddActor(InteractiveBlockPrefabs[actualInteractiveIndex]);
		actualInteractiveIndex++;
	}

	public override void AddActor(Actor actorPrefab)
	{
		if (Turret == null ||
			actorPrefab == null ||
			Turret.SortedBlocks.Count >= MaxNumberOfBlocks)
		{
			return;
		}
		base.AddActor(actorPrefab);
		if (Turret.SortedBlocks.Count >= MaxNumberOfBlocks)
		{
			builderCompleted = true;
			NotifyBuildingFinished();
		}
	}

	public override void RemoveActor(Actor actor)
	{
		if (StartingBlocksContains(actor.name))
		{
			return;
		}
		base.RemoveActor(actor);
	}
	
	private bool StartingBlocksContains(string blockName)
	{
		foreach (Block block in AutoBlockPrefabs)
		{
			if (block.name.Equals(blockName))
			{
				return true;
			}
		}
		return false;
	}
}
