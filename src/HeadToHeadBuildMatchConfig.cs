/*
 * Runs the build turn of a networked head-to-head match. Each battlefield change pushes the local
 * turret into the network match. When the battlefield is finished, the turret is pushed once more,
 * the network turn is ended, and a build-finished screen is created from the prefab. Pressing
 * Continue on that screen unsubscribes from it, destroys it and loads the main menu.
 */
using UnityEngine;

public class HeadToHeadBuildMatchConfig : HeadToHeadMatchConfig {
    [SerializeField]
    private MultiplayerBuildFinishedUIRoot buildFinishedPrefab;

    /// <summary>
    /// The screen instance created in GameplayBattlefieldBuilt; it is used by the continue handler
    /// and by the dismiss step.
    /// </summary>
    MultiplayerBuildFinishedUIRoot buildFinishedRoot;

    public MultiplayerBuildFinishedUIRoot BuildFinishedPrefab {
        get {
            return buildFinishedPrefab;
        }
    }

    public override void BeginListeningToGameplayControllerEvents() {
        base.BeginListeningToGameplayControllerEvents();

        HandleBeginListeningToGameplayEvents();
    }

    private void HandleBeginListeningToGameplayEvents() {
        if (GameplayController == null) {
            return;
        }

        GameplayController.BattlefieldChanged += GameplayBattlefieldChanged;
        GameplayController.BattlefieldBuilt += GameplayBattlefieldBuilt;
    }

    private void GameplayBattlefieldChanged(GameplayController gameplay) {
        if (GameNetworkMatch == null) {
            return;
        }

        // Keeps the network copy of the local turret in step with every edit, not only with the
        // final one.
        GameNetworkMatch.SetTurret(GameNetworkMatch.LocalParticipant, GetLocalPlayerTurret());
    }

    private void GameplayBattlefieldBuilt(GameplayController gameplay) {
        if (GameNetworkMatch == null) {
            return;
        }

        GameNetworkMatch.SetTurret(GameNetworkMatch.LocalParticipant, GetLocalPlayerTurret());
        GameNetworkMatch.EndTurn();

        // A new screen is created for each built event, and its continue handler is attached
        // straight after.
        buildFinishedRoot = Instantiate<MultiplayerBuildFinishedUIRoot>(BuildFinishedPrefab);
        BeginListeningToBuildFinishedRootEvents();
    }

    private void BeginListeningToBuildFinishedRootEvents() {
        buildFinishedRoot.ContinueButtonPressed += BuildFinishedContinueButtonWasPressed;
    }

    private void BuildFinishedContinueButtonWasPressed(MultiplayerBuildFinishedUIRoot root) {
        // Reacts only to the screen this config created.
        if (root == null || root != buildFinishedRoot) {
            return;
        }

        // The handler is detached and the screen destroyed before the scene load starts.
        DismissBuildFinishedRoot();
        AppController.SharedController.LoadScene(SceneConfig.Scenes.MainMenu);
    }

    private void DismissBuildFinishedRoot() {
        EndListeningToBuildFinishedRootEvents();

        Destroy(buildFinishedRoot.gameObject);
    }

    private void EndListeningToBuildFinishedRootEvents() {
        buildFinishedRoot.ContinueButtonPressed -= BuildFinishedContinueButtonWasPressed;
    }

    public override void EndListeningToGameplayControllerEvents() {
        HandleEndListeningToGameplayEvents();

        base.EndListeningToGameplayControllerEvents();
    }

    private void HandleEndListeningToGameplayEvents() {
        if (GameplayController == null) {
            return;
        }

        GameplayController.BattlefieldChanged -= GameplayBattlefieldChanged;
        GameplayController.BattlefieldBuilt -= GameplayBattlefieldBuilt;
    }
}
