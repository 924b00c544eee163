/*
 * Runs the battle turn of a networked head-to-head match. Once a gameplay controller is assigned,
 * manual building is turned off. When battlefield building begins, builder 0 and builder 1 are
 * filled with the blocks that the local and remote participants selected. When the match ends or
 * the player quits, one battle result per participant is appended to the network match data, and
 * then the network turn is ended. Its subscriptions are added after the base class's and removed
 * before them.
 */
using UnityEngine;

public class HeadToHeadBattleMatchConfig : HeadToHeadMatchConfig {
    public override void BeginListeningToGameplayControllerEvents() {
        base.BeginListeningToGameplayControllerEvents();

        HandleBeginListeningToGameplayEvents();
    }

    private void HandleBeginListeningToGameplayEvents() {
        if (GameplayController == null) {
            return;
        }

        // Turns off building interaction for the whole battle; turrets are assembled from the
        // builders' auto-block lists instead.
        GameplayController.BuildingInteractionDisabled = true;
        GameplayController.BeginBattlefieldBuilding += GameplayBattlefieldBuildingBegan;
        GameplayController.MatchIsEnded += GameplayMatchEnded;
    }

    private void GameplayBattlefieldBuildingBegan(GameplayController gameplay) {
        // Ignores events from any controller other than the current one, and does nothing without
        // a network match.
        if (gameplay == null || gameplay != GameplayController || GameNetworkMatch == null) {
            return;
        }

        // Builder 0 is fed the local participant and builder 1 the remote one, so this pairing
        // depends on the order of BuilderCoordinator.OrderedBuilders.
        SetupBuilder(0, GameNetworkMatch.LocalParticipant);
        SetupBuilder(1, GameNetworkMatch.RemoteParticipant);
    }

    private void SetupBuilder(int builderIndex, GameNetworkParticipant participant) {
        TurretBuilder builder = GetBuilder(builderIndex);
        GameNetworkMatchTurret turret = GetParticipantTurret(participant);

        if (builder == null || turret == null || turret.SelectedBlocks == null) {
            return;
        }

        // Clearing first means a repeated building event replaces the list instead of adding the
        // same blocks again.
        builder.AutoBlockPrefabs.Clear();

        foreach (BlockArchiveItem blockItem in turret.SelectedBlocks) {
            builder.AutoBlockPrefabs.Add(blockItem.Block);
        }
    }

    private TurretBuilder GetBuilder(int builderIndex) {
        // Only the upper bound of the index is checked; the as-cast also yields null when the
        // builder at that index is not a TurretBuilder.
        if (BuilderCoordinator == null || BuilderCoordinator.OrderedBuilders == null || builderIndex >= BuilderCoordinator.OrderedBuilders.Count) {
            return null;
        }

        return BuilderCoordinator.OrderedBuilders[builderIndex] as TurretBuilder;
    }

    private GameNetworkMatchTurret GetParticipantTurret(GameNetworkParticipant participant) {
        if (GameNetworkMatch == null) {
            return null;
        }

        return GameNetworkMatch.GetTurret(participant);
    }

    private void GameplayMatchEnded(GameplayController gameplay, Turret localTurret) {
        if (GameNetworkMatch == null) {
            return;
        }

        // The local turret comes from the event, and the opponent turret comes from the configured
        // team and turret indexes.
        SetupBattleResult(localTurret, true);
        SetupBattleResult(GetOpponentPlayerTurret(), false);

        // The turn is ended only after both results have been appended to the match data.
        GameNetworkMatch.EndTurn();
    }

    private void SetupBattleResult(Turret turret, bool isLocalTurret) {
        GameNetworkBattleResult battleResult = new GameNetworkBattleResult();

        // Each turret is judged on its own: if only base blocks are left it counts as Lost, and
        // otherwise as Won.
        if (turret.HasOnlyBaseBlocks) {
            battleResult.BattleOutcome = GameNetworkBattleResult.Outcome.Lost;
        } else {
            battleResult.BattleOutcome = GameNetworkBattleResult.Outcome.Won;
        }

        battleResult.ValorPointReward = turret.Reward;
        battleResult.IsLocalBattle = isLocalTurret;

        // The flag chooses whose result list receives the entry, so the local and remote results
        // go to different participants.
        GameNetworkParticipant participant = isLocalTurret ? GameNetworkMatch.LocalParticipant : GameNetworkMatch.RemoteParticipant;

        var battleResults = GameNetworkMatch.MatchData.GetParticipantBattleResults(participant);
        battleResults.Add(battleResult);
    }

    public override void EndListeningToGameplayControllerEvents() {
        HandleEndListeningToGameplayEvents();

        base.EndListeningToGameplayControllerEvents();
    }

    private void HandleEndListeningToGameplayEvents() {
        if (GameplayController == null) {
            return;
        }

        GameplayController.BeginBattlefieldBuilding -= GameplayBattlefieldBuildingBegan;
        GameplayController.MatchIsEnded -= GameplayMatchEnded;
    }

    /// <summary>
    /// Quitting records a loss for the local side and a win for the remote side, both with zero
    /// reward, and then ends the turn just as a finished battle does.
    /// </summary>
    public override void HandleQuit() {
        SetBattleResultAfterQuit(true);
        SetBattleResultAfterQuit(false);

        GameNetworkMatch.EndTurn();
    }

    private void SetBattleResultAfterQuit(bool isLocal) {
        GameNetworkBattleResult battleResult = new GameNetworkBattleResult();

        battleResult.BattleOutcome = isLocal ? GameNetworkBattleResult.Outcome.Lost : GameNetworkBattleResult.Outcome.Won;
        battleResult.ValorPointReward = 0;
        battleResult.IsLocalBattle = isLocal;

        GameNetworkParticipant participant = isLocal ? GameNetworkMatch.LocalParticipant : GameNetworkMatch.RemoteParticipant;

        var battleResults = GameNetworkMatch.MatchData.GetParticipantBattleResults(participant);
        battleResults.Add(battleResult);
    }
}
