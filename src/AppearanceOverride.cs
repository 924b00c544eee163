/*
 * Replaces the appearance of blocks on the opponent's turret, which is the turret component at
 * index 1 of the battlefield root. Each block added there is matched against the serialized maps
 * by prefab. The handler for added blocks is attached only once both the battlefield-loaded
 * notification and OnMatchInstanceCreated have arrived, and whichever comes second attaches it, so
 * those two may come in either order. The notification subscription lasts from Awake to OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppearanceOverride : MatchConfigComponent {
    /// <summary>
    /// Pairs of a block prefab and the appearance to give it, set in the inspector.
    /// </summary>
    [SerializeField]
    private List<BlockAppearanceMap> appearanceMaps;  
    
    /// <summary>
    /// Set once OnMatchInstanceCreated runs and never cleared; it lets the battlefield handler know
    /// the match side is already ready.
    /// </summary>
    bool matchInstanceCreated;
    /// <summary>
    /// Filled from the battlefield notification; while it is null, OnMatchInstanceCreated only
    /// records the flag.
    /// </summary>
    TurretSceneComponent opponentTurretComponent;

    public List<BlockAppearanceMap> AppearanceMaps {
        get {
            return appearanceMaps;
        }
    }

    public void Awake() {
        BeginListeningToGameplayNotifications();
    }

    public void OnDestroy() {
        EndListeningToGameplayNotifications();
    }

    private void BeginListeningToGameplayNotifications() {
        NotificationCenter.DefaultCenter.AddSubscriber(this, "BattlefieldSceneControllerLoaded", "BattlefieldSceneControllerDidLoad");
    }

    public void BattlefieldSceneControllerDidLoad(BattlefieldSceneControllerNotification notification) {
        BattlefieldSceneController battlefieldSceneController;

        // The assignment inside the condition both checks the controller for null and keeps it for
        // the next line.
        if (notification == null || (battlefieldSceneController = notification.Controller) == null) {
            return;
        }

        opponentTurretComponent = battlefieldSceneController.Root.TurretComponents[1];

        if (matchInstanceCreated) {
            opponentTurretComponent.BlockComponentAdded += BlockComponentWasAdded;
        }
    }

    private void EndListeningToGameplayNotifications() {
        // Skips removal when no default notification center exists, for example during teardown.
        if (!NotificationCenter.DefaultCenterCreated) {
            return;
        }

        NotificationCenter.DefaultCenter.RemoveSubscriber(this, "BattlefieldSceneControllerLoaded", "BattlefieldSceneControllerDidLoad");
    }
    
    public override void OnMatchInstanceCreated(MatchConfig config) {
        matchInstanceCreated = true;

        if (opponentTurretComponent == null) {
            return;
        }

        opponentTurretComponent.BlockComponentAdded += BlockComponentWasAdded;
    }

    private void BlockComponentWasAdded(TurretSceneComponent turretComponent, BlockSceneComponent blockComponent) {
        // The loop does not stop at the first match, so if two maps name the same prefab, the one
        // later in the list wins.
        foreach (BlockAppearanceMap blockAppearanceMap in AppearanceMaps) {
            if (blockComponent.Block.Prefab.Equals(blockAppearanceMap.Block)) {
                blockComponent.AppearanceOverride = blockAppearanceMap.BlockAppearance;
            }
        }
    }
}

/// <summary>
/// One inspector entry linking a block prefab to the scene appearance config that
/// AppearanceOverride applies.
/// </summary>
[Serializable]
public class BlockAppearanceMap {
    [SerializeField]
    private Block block;

    [SerializeField]
    private BlockSceneAppearanceConfig blockAppearance;

    public Block Block {
        get {
            return block;
        }
    }

    public BlockSceneAppearanceConfig BlockAppearance {
        get {
            return blockAppearance;
        }
    }
}
