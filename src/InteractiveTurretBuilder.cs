/*
 * Extends turret building so blocks can be added and removed interactively up to
 * MaxNumberOfBlocks. The builder completes only when that cap is reached, not when automatic
 * building ends.
 */
using UnityEngine;

// Turret blocks builder that supports interactive building.
public class InteractiveTurretBuilder : TurretBuilder
{
   #region Properties
   [SerializeField]
      private int maxNumberOfBlocks;
   public int MaxNumberOfBlocks
   {
      get { return maxNumberOfBlocks; }
   }
   #endregion

   #region Building
   /// <summary>
   /// Left empty, so the end of automatic building neither marks this builder completed nor reports
   /// it finished.
   /// </summary>
   public override void TurretBlocksBuildingDidFinish() { }

   public override void AddActor(Actor actorPrefab)
   {
      // Refuses additions at the cap; auto blocks added by the base coroutine also pass through
      // here and count toward it. With a cap of 5, the fifth block marks the builder completed and
      // a sixth is refused.
      if (Turret == null || actorPrefab == null || Turret.SortedBlocks.Count >= MaxNumberOfBlocks ||
         !HandleAddActor(actorPrefab))
      {
         return;
      }

      NotifyZoneChanged();
      NotifyBuilderIsReady();

      if (Turret.SortedBlocks.Count >= MaxNumberOfBlocks)
      {
         builderCompleted = true;
      }
   }

   public override void RemoveActor(Actor actor)
   {
      // Blocks named like an auto block prefab can't be removed; instantiated blocks keep their
      // prefab's name.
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

   public override void NotifyBuildingProgressed()
   {
      base.NotifyBuildingProgressed();

      if (BuilderCompleted)
      {
         return;
      }

      // Restarting the 0.5 second call means only the last of several rapid progress updates
      // produces a ready notification.
      CancelInvoke("NotifyBuilderIsReady");
      Invoke("NotifyBuilderIsReady", 0.5f);
   }
   #endregion
}
