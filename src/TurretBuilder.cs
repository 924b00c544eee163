/*
 * Builds a turret by adding one instance of each auto block prefab in turn, half a second apart,
 * from a coroutine. It then reports that automatic building finished and completes. Adding and
 * removing go through HandleAddActor and HandleRemoveActor, which place or clear block slots on
 * the turret, and progress is reported after each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// A special actor builder that adds blocks to a turret.
public class TurretBuilder : Builder
{
   #region Properties
   [SerializeField]
      private Turret turret;
   public Turret Turret
   {
      get { return turret; }
   }

   public override ICombatZone Zone
   {
      get { return Turret; }
   }

   [SerializeField]
   private List<Block> autoBlockPrefabs;
   public List<Block> AutoBlockPrefabs
   {
      get { return autoBlockPrefabs ?? (autoBlockPrefabs = new List<Block>()); }
   }

   [SerializeField]
   private List<Block> interactiveBlockPrefabs;
   public List<Block> InteractiveBlockPrefabs
   {
      get { return interactiveBlockPrefabs ?? (interactiveBlockPrefabs = new List<Block>()); }
   }
   #endregion

   #region Building
   public override void Build()
   {
      if (Turret == null || AutoBlockPrefabs == null)
      {
         return;
      }

      // Started by method name, so Build returns at once and completion is reported later by the
      // coroutine.
      StartCoroutine("BuildTurretBlocks");
   }

   private IEnumerator BuildTurretBlocks()
   {
      foreach (Block blockPrefab in AutoBlockPrefabs)
      {
         AddActor(blockPrefab);

         yield return new WaitForSeconds(0.5f);
      }

      NotifyAutoBuildingFinished();
      TurretBlocksBuildingDidFinish();
   }

   public override void AddActor(Actor actorPrefab)
   {
      if (!HandleAddActor(actorPrefab))
      {
         return;
      }

      NotifyBuildingProgressed();
   }

   public bool HandleAddActor(Actor actorPrefab)
   {
      // A prefab that is not a Block casts to null and is refused.
      Block block = InstantiateBlock(actorPrefab as Block);

      if (block == null)
      {
         return false;
      }

      Turret.TrimBlocks();
      // After trimming, the new block goes into the slot just past the last sorted block, so it is
      // appended.
      Turret.SetBlock(Turret.SortedBlocks.Count, block);

      return true;
   }

   public Block InstantiateBlock(Block blockPrefab)
   {
      if (Turret == null || blockPrefab == null)
      {
         return null;
      }

      Block block = (Block)Instantiate(blockPrefab);
      block.name = blockPrefab.name;
      // Parented to the turret and linked to its prefab; keeping the prefab's name supports
      // name-based checks in subclasses.
      block.transform.parent = Turret.transform;

      block.Prefab = blockPrefab;

      return block;
   }

   public virtual void TurretBlocksBuildingDidFinish()
   {
      builderCompleted = true;
      NotifyBuildingFinished();
   }

   public override void RemoveActor(Actor actor)
   {
      if (!HandleRemoveActor(actor))
      {
         return;
      }

      NotifyBuildingProgressed();
   }

   public bool HandleRemoveActor(Actor actor)
   {
      Block block;
      if (Turret == null || actor == null || (block = actor as Block) == null)
      {
         return false;
      }

      Turret.TrimBlocks();
      // The slot is looked up after trimming and emptied, and then the blocks are trimmed again.
      Turret.SetBlock(Turret.SortedBlocks.IndexOf(block), null);
      Turret.TrimBlocks();

      return true;
   }
   #endregion
}
