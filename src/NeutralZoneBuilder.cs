/*
 * Fills a neutral zone by instantiating each actor prefab into it, and finishes synchronously
 * inside Build rather than over time.
 */
using UnityEngine;
using System.Collections.Generic;

// A builder that adds actors to a neutral zone.
public class NeutralZoneBuilder : Builder
{
   #region Properties
   [SerializeField]
   private NeutralZone zone;
   public override ICombatZone Zone
   {
      get { return zone; }
   }

   [SerializeField]
   private List<Actor> actorPrefabs;
   public List<Actor> ActorPrefabs
   {
      get { return actorPrefabs; }
   }
   #endregion

   #region Building
   public override void Build()
   {
      if (Zone == null || ActorPrefabs == null)
      {
         return;
      }

      foreach (Actor actorPrefab in ActorPrefabs)
      {
         Actor actor = (Actor)Instantiate(actorPrefab);
         // Replaces the name Unity gives a clone with the prefab's own name.
         actor.name = actorPrefab.name;

         Zone.AddActor(actor);
      }

      builderCompleted = true;
      NotifyBuildingFinished();
   }
   #endregion
}
