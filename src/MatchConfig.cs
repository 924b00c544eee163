/*
 * Describes one match layout and wires it into gameplay. GameplayDidLoad assigns the gameplay
 * controller, whose setter unsubscribes from the old controller and subscribes to the new one. It
 * then pushes teams, zones and local indexes to the controller, the builder coordinator and each
 * input controller. Players are built lazily on first access. When the match starts, each player's
 * turret is set up; when it ends, MatchIsEnded is raised with whether the player's turret kept
 * more than base blocks. StartComponents calls every attached MatchConfigComponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base hook for helpers that need to react once a match instance exists; the default does nothing.
/// </summary>
public class MatchConfigComponent : MonoBehaviour {
    public virtual void OnMatchInstanceCreated(MatchConfig config) {
    }
}

public class MatchConfig : MonoBehaviour {
    public enum MatchCategory {
        None,
        Tutorial,
        Quickmatch,
        Story,
        Multiplayer
    }

    [SerializeField]
    private List<Team> teams;

    [SerializeField]
    private List<NeutralZone> neutralZones;

    [SerializeField]
    private BuilderCoordinator builderCoordinator;

    /// <summary>
    /// The team index and turret index pairs below select turrets from Teams through
    /// GetLocalPlayerTurret and GetOpponentPlayerTurret.
    /// </summary>
    [SerializeField]
    private int localPlayerTeamIndex;

    [SerializeField]
    private int localPlayerTurretIndex;

    [SerializeField]
    private int opponentPlayerTeamIndex;

    [SerializeField]
    private int opponentPlayerTurretIndex;

    [SerializeField]
    private List<InputController> inputControllers;

    [SerializeField]
    private MatchCategory category;

    [SerializeField]
    private List<MatchConfigComponent> matchConfigComponents;

    /// <summary>
    /// Besides hiding blocks, a null or empty list here means no opponent account is created at
    /// all.
    /// </summary>
    [SerializeField]
    private List<string> opponentBlockIdsToHide;

	private GameplayController gameplayController;

	private List<PlayerController> players;

    public List<Team> Teams {
        get {
            return teams;
        }
    }

    public List<NeutralZone> NeutralZones {
        get {
            return neutralZones;
        }
    }

    public BuilderCoordinator BuilderCoordinator {
        get {
            return builderCoordinator;
        }
    }

    public int LocalPlayerTeamIndex {
        get {
            return localPlayerTeamIndex;
        }
    }

    public int LocalPlayerTurretIndex {
        get {
            return localPlayerTurretIndex;
        }
    }

    public int OpponentPlayerTeamIndex {
        get {
            return opponentPlayerTeamIndex;
        }
    }

    public int OpponentPlayerTurretIndex {
        get {
            return opponentPlayerTurretIndex;
        }
    }

    public List<InputController> InputControllers {
        get {
            // Created on demand so the setup loop never sees a null list.
            return inputControllers ?? (inputControllers = new List<InputController>());
        }
    }

    public MatchCategory Category {
        get {
            return category;
        }
    }

    public List<MatchConfigComponent> MatchConfigComponents {
        get {
            return matchConfigComponents;
        }
    }

    public List<string> OpponentBlockIdsToHide {
        get {
            return opponentBlockIdsToHide;
        }
    }

	public GameplayController GameplayController {
		get {
			return gameplayController;
		}
		set {
			// The old controller is unsubscribed before the field changes and the new one is
			// subscribed after, and subclass overrides run in both steps.
			EndListeningToGameplayControllerEvents();
			gameplayController = value;
			BeginListeningToGameplayControllerEvents();
		}
	}

	public List<PlayerController> Players {
		get {
			// Loaded once and cached; later calls return the same list even if the teams change.
			return players ?? (players = LoadPlayers());
		}
	}
        
    public virtual List<PlayerController> LoadPlayers() {
        List<PlayerController> playerControllers = new List<PlayerController>();

        // The local player is always first and uses the shared account.
        playerControllers.Add(new PlayerController(PlayerAccountController.SharedController.Account, GetLocalPlayerTurret()));

        PlayerAccount opponentAccount = CreateOpponentAccount();

        if (opponentAccount != null) {
            playerControllers.Add(new PlayerController(opponentAccount, GetOpponentPlayerTurret()));
        }

        return playerControllers;
    }

    private PlayerAccount CreateOpponentAccount() {
        // Without ids to hide there is no opponent, so Players holds only the local player and
        // index 1 does not exist.
        if (OpponentBlockIdsToHide == null || OpponentBlockIdsToHide.Count <= 0) {
            return null;
        }

        PlayerAccount account = new PlayerAccount();

        foreach (BlockArchiveItem blockItem in ArchiveController.SharedController.BlockArchiveItems) {
            if (OpponentBlockIdsToHide.Contains(blockItem.Identifier)) {
                continue;
            }

            // Every archive block not on the hide list is unlocked at mastery level 5; with
            // archive blocks A, B, C and hide list [B], only A and C get entries set.
            BlockArchiveEntry entry = account.Archive.GetBlockEntry(blockItem);
            entry.Unlocked = true;
            entry.MasteryLevel = 5;
        }

        return account;
    }

	public PlayerController LocalPlayer {
		get {
			// Index 0 is the local player because every LoadPlayers shown adds it first when
			// present.
			return Players[0];
		}
		set {
			Players[0] = value;
		}
	}

	public PlayerController OpponentPlayer {
		get {
			return Players[1];
		}
		set {
			Players[1] = value;
		}
	}

    public virtual MatchConfig Prefab { get; set; }

	public event System.Action<MatchConfig, bool> MatchIsEnded;

    public void OnDestroy() {
        EndListeningToGameplayControllerEvents();
    }

    public virtual void BeginListeningToGameplayControllerEvents() {
        if (GameplayController == null) {
            return;
        }

        GameplayController.MatchWillStart += GameplayMatchWillStart;
        GameplayController.MatchIsEnded += GameplayMatchIsEnded;
    }

    private void GameplayMatchWillStart(GameplayController gameplayController) {
		SetupPlayersGameplay();
    }

	private void SetupPlayersGameplay() {
		if (Players == null) {
			return;
		}

		foreach (PlayerController player in Players) {
			SetupPlayerGameplay(player);
		}		
	}

	private void SetupPlayerGameplay(PlayerController player) {
		if (player == null) {
			return;
		}

		player.SetupTurret();
	}
    
    private void GameplayMatchIsEnded(GameplayController controller, Turret playerTurret) {
		// The flag is true when the player's turret still has more than its base blocks, and false
		// otherwise.
		EventUtilities.Notify<MatchConfig, bool>(MatchIsEnded, this, !playerTurret.HasOnlyBaseBlocks);
    }

    public virtual void EndListeningToGameplayControllerEvents() {
        if (GameplayController == null) {
            return;
        }

        GameplayController.MatchWillStart -= GameplayMatchWillStart;
        GameplayController.MatchIsEnded -= GameplayMatchIsEnded;
    }

    public void GameplayDidLoad(GameplayController gameplayController) {
        // Without a BuilderCoordinator the controller is not assigned at all, so no subscriptions
        // or setup happen.
        if (gameplayController == null || BuilderCoordinator == null) {
            return;
        }

        GameplayController = gameplayController;

        SetupGameplayController();
    }

    private void SetupGameplayController() {
        if (GameplayController == null) {
            return;
        }

        // Reads the field, which holds the same controller the property just set.
        BuilderCoordinator.GameplayController = gameplayController;
        gameplayController.Teams = Teams;
        gameplayController.NeutralZones = NeutralZones;
        gameplayController.LocalPlayerTeamIndex = LocalPlayerTeamIndex;
        gameplayController.LocalPlayerTurretIndex = LocalPlayerTurretIndex;

        // Each input controller gets the controller before Setup, which lets Setup subscribe to
        // turret events.
        foreach (InputController inputController in InputControllers) {
            inputController.GameplayController = gameplayController;
            inputController.Setup();
        }
    }

    public Turret GetLocalPlayerTurret() {
        // Only the upper bound is checked; out-of-range inspector indexes give null instead of
        // throwing.
        if (Teams == null || Teams.Count <= LocalPlayerTeamIndex) {
            return null;
        }

        Team team = Teams[LocalPlayerTeamIndex];

        if (team == null || team.Turrets.Count <= LocalPlayerTurretIndex) {
            return null;            
        }

        return team.Turrets[LocalPlayerTurretIndex];
    }

    public Turret GetOpponentPlayerTurret() {
        if (Teams == null || Teams.Count <= OpponentPlayerTeamIndex) {
            return null;
        }

        Team team = Teams[OpponentPlayerTeamIndex];

        if (team == null || team.Turrets.Count <= OpponentPlayerTurretIndex) {
            return null;
        }

        return team.Turrets[OpponentPlayerTurretIndex];
    }

    public virtual void HandleQuit() {
    }

    /// <summary>
    /// Called once the match instance exists, so components such as AppearanceOverride can start
    /// their own wiring.
    /// </summary>
    public void StartComponents() {
        foreach (MatchConfigComponent matchConfigComponent in MatchConfigComponents) {
            matchConfigComponent.OnMatchInstanceCreated(this);
        }
    }
}
