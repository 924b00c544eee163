/*
 * Adds network-match state to a match config. Assigning Prefab copies the prefab's
 * GameNetworkMatch and makes it current. When a network match exists, players are built from its
 * local and remote participants, each getting an archive from the match; otherwise the base player
 * loading is used. When a gameplay controller is assigned, the two inspector flags are also pushed
 * onto it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeadToHeadMatchConfig : MatchConfig {
	[SerializeField]
	private bool gameplayDisabled;

	[SerializeField]
	private bool rewardDisabled;

    /// <summary>
    /// Normally taken from the prefab when Prefab is assigned; it can also be set directly through
    /// the property.
    /// </summary>
    private GameNetworkMatch gameNetworkMatch;

	public bool GameplayDisabled {
		get {
			return gameplayDisabled;
		}
		set {
			gameplayDisabled = value;
		}
	}

	public bool RewardDisabled {
		get {
			return rewardDisabled;
		}
		set {
			rewardDisabled = value;
		}
	}

    public GameNetworkMatch GameNetworkMatch {
        get {
            return gameNetworkMatch;
        }
        set {
            gameNetworkMatch = value;
        }
    }

    public override MatchConfig Prefab {
        get {
            return base.Prefab;
        }
        set {
            base.Prefab = value;

            // Setting Prefab is what brings in the network match, so Prefab must be assigned
            // before players are loaded.
            SetupGameNetworkMatch();
        }
    }

    private void SetupGameNetworkMatch() {
        // If the prefab is not a head-to-head config, the current network match is left unchanged.
        HeadToHeadMatchConfig headToHeadPrefab = Prefab as HeadToHeadMatchConfig;

        if (headToHeadPrefab == null) {
            return;
        }

        gameNetworkMatch = headToHeadPrefab.GameNetworkMatch;
        gameNetworkMatch.SetCurrent();
    }

    public override List<PlayerController> LoadPlayers() {
        if (GameNetworkMatch == null) {
            return base.LoadPlayers();
        }

        // The local player is added before the remote one; a missing participant is skipped, so
        // with no local participant the remote player sits at index 0.
        List<PlayerController> players = new List<PlayerController>();

        PlayerController localPlayer = LoadLocalPlayer();

        if (localPlayer != null) {
            players.Add(localPlayer);
        }

        PlayerController remotePlayer = LoadRemotePlayer();

        if (remotePlayer != null) {
            players.Add(remotePlayer);
        }

        return players;
    }

    private PlayerController LoadLocalPlayer() {
        GameNetworkParticipant participant = GameNetworkMatch.LocalParticipant;

        if (participant == null) {
            return null;
        }

        return LoadPlayerController(participant, GetLocalPlayerTurret());
    }

    private PlayerController LoadPlayerController(GameNetworkParticipant participant, Turret turret) {
        // Every player gets a new account whose archive comes from the network match for that
        // participant, not from the shared player account.
        return new PlayerController(
            new PlayerAccount { Archive = GameNetworkMatch.GetArchive(participant) },
            turret
        );
    }

    private PlayerController LoadRemotePlayer() {
        GameNetworkParticipant participant = GameNetworkMatch.RemoteParticipant;

        if (participant == null) {
            return null;
        }

        return LoadPlayerController(participant, GetOpponentPlayerTurret());
    }

    public override void BeginListeningToGameplayControllerEvents() {
        base.BeginListeningToGameplayControllerEvents();

        HandleBeginListeningToGameplayEvents();
    }

    private void HandleBeginListeningToGameplayEvents() {
        if (GameplayController == null) {
            return;
        }

		// These copies happen on every controller assignment, after the base class has subscribed
		// its handlers.
		GameplayController.GameplayDisabled = GameplayDisabled;

		GameplayController.RewardDisabled = RewardDisabled;
    }
}
