/*
 * Drives the building of a battlefield from a set of builders and re-raises their progress as its
 * own events. It subscribes to its GameplayController's ReadyForBuilding event, and on that signal
 * asks the controller to build with it, which leads back into Build. Build links the ordered
 * builders into a ring through PreviousBuilder, listens to each one and starts every builder;
 * extra builders are started but not tracked. Once every ordered builder has reported finishing, a
 * short-delayed check raises BuildingFinished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuilderCoordinator : MonoBehaviour
{
   #region Notification Events
   public event Action<BuilderCoordinator> BuildingProgressed;
   public event Action<BuilderCoordinator> BuildingFinished;
   public event Action<BuilderCoordinator> BuildingZoneChanged;
   #endregion

   #region Properties
   [SerializeField]
   private GameplayController gameplayController;
   public GameplayController GameplayController
   {
      get { return gameplayController; }
      // Moves the ReadyForBuilding subscription from the old controller to the new one, so a
      // replaced controller no longer triggers building here.
      set
          {
          EndListeningToGameplayController();
          gameplayController = value;
          BeginListeningToGameplayController();
          }
   }

   [SerializeField]
   private List<Builder> orderedBuilders;
   public List<Builder> OrderedBuilders
   {
      get { return orderedBuilders; }
   }

   [SerializeField]
   private List<Builder> extraBuilders;
   public List<Builder> ExtraBuilders
   {
      get { return extraBuilders; }
   }

   /// <summary>
   /// Null until Build runs; its creation marks building as started, and the builder event handlers
   /// ignore events while it is null.
   /// </summary>
   private HashSet<Builder> buildersFinished;
   #endregion

   #region Initialization
   public void Awake()
   {
      BeginListeningToGameplayController();
   }

   public void OnDestroy()
   {
      EndListeningToGameplayController();
   }

   private void BeginListeningToGameplayController()
   {
      if (GameplayController == null)
      {
         return;
      }

      GameplayController.ReadyForBuilding += GameplayReady;
   }

   private void EndListeningToGameplayController()
   {
      if (GameplayController == null)
      {
         return;
      }

      GameplayController.ReadyForBuilding -= GameplayReady;
   }

   /// <summary>
   /// Only the assigned controller may trigger building; a null or different sender is ignored.
   /// </summary>
   private void GameplayReady(GameplayController gameplayController)
   {
      if (gameplayController == null || gameplayController != GameplayController)
      {
         return;
      }

      gameplayController.BuildBattlefield(this);
   }
   #endregion

   #region Building
   public void Build()
   {
      // Build runs at most once per coordinator, because the set created below is never cleared.
      if (buildersFinished != null)
      {
         return;
      }

      // Created before any builder starts, so events raised synchronously from builder.Build()
      // already pass the null checks in the handlers.
      buildersFinished = new HashSet<Builder>();

      for (int builderIndex = 0; builderIndex < OrderedBuilders.Count; builderIndex++)
      {
         Builder builder = OrderedBuilders[builderIndex];
         BeginListeningToBuilderEvents(builder);

         // Wraps around so the first builder's previous is the last; with three builders the links
         // are 0←2, 1←0, 2←1.
         int previousBuilderIndex = builderIndex == 0 ? OrderedBuilders.Count - 1 : builderIndex - 1;
         Builder previousBuilder = OrderedBuilders[previousBuilderIndex];
         // The subscription and the PreviousBuilder link are set before builder.Build(), so a
         // builder that finishes at once is still observed.
         BeginListeningToPreviousBuilderEvents(builder, previousBuilder);

         builder.Build();
      }

      foreach (Builder builder in ExtraBuilders)
      {
         builder.Build();
      }
   }

   private void BeginListeningToBuilderEvents(Builder builder)
   {
      if (builder == null)
      {
         return;
      }

      builder.BuildingProgressed += BuilderBuildingProgressed;
      builder.BuildingFinished += BuilderBuildingFinished;
      builder.ZoneChanged += BuilderZoneWasChanged;
   }

   private void BeginListeningToPreviousBuilderEvents(Builder builder, Builder previousBuilder)
   {
      // A single ordered builder would be its own previous, so that case leaves PreviousBuilder
      // unset.
      if (builder == null || previousBuilder == null || builder == previousBuilder)
      {
         return;
      }

      builder.PreviousBuilder = previousBuilder;
   }

   public void BuilderBuildingProgressed(Builder builder)
   {
      // Events count only from ordered builders after Build has begun; extra builders never reach
      // here, as they are not subscribed.
      if (builder == null || !OrderedBuilders.Contains(builder) || buildersFinished == null)
      {
         return;
      }

      EventUtilities.Notify(BuildingProgressed, this);
   }

   public void BuilderZoneWasChanged(Builder builder)
   {
      if (builder == null || !OrderedBuilders.Contains(builder) || buildersFinished == null)
      {
         return;
      }

      EventUtilities.Notify(BuildingZoneChanged, this);
   }

   public void BuilderBuildingFinished(Builder builder)
   {
      if (builder == null || !OrderedBuilders.Contains(builder) || buildersFinished == null)
      {
         return;
      }

      // Unsubscribing here means a builder is counted only once, even if it signals finishing
      // again.
      EndListeningToBuilderEvents(builder);
      buildersFinished.Add(builder);

      // Restarts a 0.1 second timer by method name, so several builders finishing close together
      // lead to a single completion check.
      CancelInvoke("FinishBuildingIfNeeded");
      Invoke("FinishBuildingIfNeeded", 0.1f);
   }

   private void EndListeningToBuilderEvents(Builder builder)
   {
      if (builder == null)
      {
         return;
      }

      builder.BuildingProgressed -= BuilderBuildingProgressed;
      builder.BuildingFinished -= BuilderBuildingFinished;
      builder.ZoneChanged -= BuilderZoneWasChanged;
   }

   private void FinishBuildingIfNeeded()
   {
      if (!AreAllBuildersFinished())
      {
         return;
      }

      EventUtilities.Notify(BuildingFinished, this);
   }

   /// <summary>
   /// Checks ordered builders only; an empty OrderedBuilders list counts as all finished.
   /// </summary>
   private bool AreAllBuildersFinished()
   {
      foreach (Builder builder in OrderedBuilders)
      {
         if (!buildersFinished.Contains(builder))
         {
            return false;
         }
      }

      return true;
   }

   /// <summary>
   /// Returns the first ordered builder whose zone is the same reference as the given one, or null.
   /// </summary>
   public Builder GetBuilder(ICombatZone zone)
   {
      foreach (Builder builder in OrderedBuilders)
      {
         if (builder.Zone == zone)
         {
            return builder;
         }
      }

      return null;
   }
   #endregion
}
