#region Using Directives

using System;

using UnityEngine;

#endregion

/// <summary>
/// Battlefield Scene Controller.
/// </summary>
public class BattlefieldSceneController : BattlefieldViewController<BattlefieldSceneRoot> {
	
	#region Constants
	
	public const string LoadedNotificationName = "BattlefieldSceneControllerLoaded";
	
	#endregion
		
  #region Events

  /// <summary>
  /// Occurs when the scene root is built.
  /// </summary>
  public event Action<BattlefieldSceneController> SceneBuilt;

  #endregion

  #region Unity API

  /// <summary>
  /// Start this instance.
  /// </summary>
  public void Start() {
    // The notification goes out in Start, after the Awake calls for the scene.
    PublishLoadedNotification();
  }

  #endregion

  #region Notifications

  /// <summary>
  /// Publishes the loaded notification.
  /// </summary>
  private void PublishLoadedNotification() {
		NotificationCenter.DefaultCenter.PublishNotification(new BattlefieldSceneControllerNotification(this, LoadedNotificationName));
	}
	
	#endregion

  #region GameplayController Events
  
  /// <summary>
  /// Gameplay battlefield change event.
  /// Sets up the scene components for the battlefield.
  /// </summary>
  /// <param name="gameplayController">Gameplay controller.</param>
  public override void GameplayBattlefieldChanged(GameplayController gameplayController) {
    base.GameplayBattlefieldChanged(gameplayController);
    // Changed, progressed and built all rebuild the components the same way, so each handler must
    // stay safe to run again.
    HandleBattlefieldBuilt(gameplayController);
  }

  public override void GameplayBattlefieldProgressed(GameplayController gameplayController) {
    base.GameplayBattlefieldProgressed(gameplayController);
    HandleBattlefieldBuilt(gameplayController);
  }
  
  public override void GameplayBattlefieldBuilt(GameplayController gameplayController) {
    base.GameplayBattlefieldBuilt(gameplayController);
    HandleBattlefieldBuilt(gameplayController);
  }
		
	#endregion

  #region Helpers

  /// <summary>
  /// Handles the battlefield built.
  /// </summary>
  /// <param name="gameplayController">Gameplay controller.</param>
  private void HandleBattlefieldBuilt(GameplayController gameplayController) {
    if(!IsGameplayControllerValid(gameplayController) || Root == null) {
      return;
    }
    foreach(Team team in GameplayController.Teams) {
      SetupTeamComponent(team);
    }
    foreach(NeutralZone neutralZone in GameplayController.NeutralZones) {
      // IndexOf returns the first match, so a zone listed twice always gets the first index.
      SetupNeutralZoneComponent(neutralZone, GameplayController.NeutralZones.IndexOf(neutralZone));
    }
    // SceneBuilt fires only after every team and neutral zone has been set up.
    EventUtilities.Notify(SceneBuilt, this);
  }
  
  /// <summary>
  /// Setups the team component.
  /// </summary>
  /// <param name="team">Team.</param>
  private void SetupTeamComponent(Team team) {
    if(null == team) {
      return;
    }
    foreach(Turret turret in team.Turrets) {
      SetupTurretComponent(turret);
    }
  }
  
  /// <summary>
  /// Setups the turret component.
  /// </summary>
  /// <param name="turret">Turret.</param>
  private void SetupTurretComponent(Turret turret) {
    if(null == turret || turret.Index >= Root.TurretComponents.Count) {
      return;
    }
    TurretSceneComponent turretSceneComponent = Root.TurretComponents[turret.Index];
    if(turretSceneComponent == null) {
      return;
    }
    // The shared transform map must be set before the turret is assigned, because assigning it can
    // register transforms.
    turretSceneComponent.TransformsForActor = TransformsForActor;
    turretSceneComponent.Turret = turret;
    // The turret index picks its colours, with wrap-around. With 2 colours, turret 0 gets 0 and 1,
    // and turret 1 gets 1 and 0.
    turretSceneComponent.PositiveColor = TeamColors[turret.Index % TeamColors.Count];
    turretSceneComponent.NegativeColor = TeamColors[(turret.Index + 1) % TeamColors.Count];
  }
  
  /// <summary>
  /// Setups the neutral zone component.
  /// </summary>
  /// <param name="neutralZone">Neutral zone.</param>
  /// <param name="index">Index.</param>
  private void SetupNeutralZoneComponent(NeutralZone neutralZone, int index) {
    // Neutral zones pair with scene components by list position. Extra zones without a component
    // are skipped.
    if(neutralZone == null || Root == null || Root.NeutralZoneComponents == null || index < 0 || index >= Root.NeutralZoneComponents.Count) {
      return;
    }
    NeutralZoneSceneComponent neutralZoneComponent = Root.NeutralZoneComponents[index];
    neutralZoneComponent.TransformsForActor = TransformsForActor;
    neutralZoneComponent.NeutralZone = neutralZone;
  }

  #endregion
}
