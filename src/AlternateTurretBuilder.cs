/*
 * Lets blocks be added by hand up to a limit and refuses to remove starting blocks, which are
 * matched by name against the auto block prefabs. Once the auto blocks are finished, any progress
 * from the previous builder reports this builder as ready.
 */
using UnityEngine;

public class AlternateTurretBuilder : TurretBuilder
{
	[SerializeField] private int maxNumberOfBlocks;
	public int MaxNumberOfBlocks
	{
		get
		{
			return maxNumberOfBlocks;
		}
	}
	
	private bool autoBuildingFinished;
	
	public override void TurretBlocksBuildingDidFinish()
	{
		autoBuildingFinished = true;
	}
	
	public override void ListenedBuilderBuildingProgressed(Builder builder)
	{
		if (builder == null ||
			builder != PreviousBuilder ||
			!autoBuildingFinished)
		{
			return;
		}
		NotifyBuilderIsReady();
	}

	public override void AddActor(Actor actorPrefab)
	{
		if (Turret == null ||
			actorPrefab == null ||
			Turret.SortedBlocks.Count >= MaxNumberOfBlocks ||
			!HandleAddActor(actorPrefab))
		{
			return;
		}
		// ZoneChanged fires only for adds that HandleAddActor accepted. Reaching the limit marks
		// completion without raising BuildingFinished.
		NotifyZoneChanged();
		if (Turret.SortedBlocks.Count >= MaxNumberOfBlocks)
		{
			builderCompleted = true;
		}
	}
	
	public override void RemoveActor(Actor actor)
	{
		if (StartingBlocksContains(actor.name))
		{
			return;
		}
		HandleRemoveActor(actor);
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
