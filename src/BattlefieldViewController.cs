/*
 * Base view that holds scene references (view root, pause and match-results prefabs, team colors)
 * and hooks virtual handlers to a GameplayController's battlefield events. Awake subscribes and
 * OnDestroy unsubscribes. Subclasses override the empty handlers and the UI listening hooks
 * instead of wiring events themselves. When the gameplayController field is null at either point,
 * the gameplay subscriptions are skipped. TransformsForActor is a lazily created
 * Actor-to-Transform map that this class never fills itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattlefieldViewController<BattlefieldViewRootType> : MonoBehaviour where BattlefieldViewRootType : MonoBehaviour
{
    [SerializeField] private BattlefieldViewRootType root;
    public BattlefieldViewRootType Root
    {
        get
        {
            return this.root;
        }
    }

    [SerializeField] private PauseMenuUIRoot pausePrefab;
    public PauseMenuUIRoot PausePrefab
    {
        get
        {
            return this.pausePrefab;
        }
    }

    /// <summary>
    /// Instance made from PausePrefab. This class never assigns it, so subclasses own its creation
    /// and lifetime.
    /// </summary>
    protected PauseMenuUIRoot pauseUIRoot;

    [SerializeField] private MatchResultsUIRoot matchResultsPrefab;
    public MatchResultsUIRoot MatchResultsPrefab
    {
        get
        {
            return this.matchResultsPrefab;
        }
    }

    [SerializeField] private GameplayController gameplayController;
    public GameplayController GameplayController
    {
        get
        {
            return this.gameplayController;
        }
    }

    /// <summary>
    /// Instance made from MatchResultsPrefab. As with pauseUIRoot, this class never assigns it.
    /// </summary>
    protected MatchResultsUIRoot matchResultsUIRoot;

    [SerializeField] private List<Color> teamColors;
    public List<Color> TeamColors
    {
        get
        {
            return this.teamColors;
        }
    }

    private Dictionary<Actor, Transform> transformsForActor;
    public Dictionary<Actor, Transform> TransformsForActor
    {
        get
        {
            // Created on first access, so the getter never returns null.
            return this.transformsForActor ?? (this.transformsForActor = new Dictionary<Actor, Transform>());
        }
    }

    public void Awake()
    {
        this.BeginListeningToUIEvents();
        this.BeginListeningToGameplayEvents();
    }

    public void OnDestroy()
    {
        this.EndListeningToUIEvents();
        this.EndListeningToGameplayEvents();
    }

    /// <summary>
    /// Empty hooks, called from Awake and OnDestroy, for subclasses to attach and detach UI
    /// listeners.
    /// </summary>
    public virtual void BeginListeningToUIEvents()
    {
    }

    public virtual void EndListeningToUIEvents()
    {
    }

    // Gameplay Events
    public virtual void BeginListeningToGameplayEvents()
    {
        if (this.GameplayController == null)
        {
            return;
        }

        // The delegates bind to virtual methods, so a subclass's overrides are what run when the
        // controller raises these events.
        this.GameplayController.BattlefieldProgressed += new Action<GameplayController>(this.GameplayBattlefieldProgressed);
        this.GameplayController.BattlefieldChanged += new Action<GameplayController>(this.GameplayBattlefieldChanged);
        this.GameplayController.BattlefieldBuilt += new Action<GameplayController>(this.GameplayBattlefieldBuilt);
        this.GameplayController.MatchIsEnded += new Action<GameplayController, Turret>(this.MatchIsEnded);
    }

    public virtual void GameplayBattlefieldChanged(GameplayController gameplayController)
    {
    }

    public virtual void GameplayBattlefieldProgressed(GameplayController gameplayController)
    {
    }

    public virtual void GameplayBattlefieldBuilt(GameplayController gameplayController)
    {
    }

    public virtual void MatchIsEnded(GameplayController gameplayController, Turret localPlayerTurret)
    {
    }

    public virtual void EndListeningToGameplayEvents()
    {
        if (this.GameplayController == null)
        {
            return;
        }

        // Removal works with new delegate instances because delegates compare equal by target and
        // method, so these match the ones added in BeginListeningToGameplayEvents.
        this.GameplayController.BattlefieldProgressed -= new Action<GameplayController>(this.GameplayBattlefieldProgressed);
        this.GameplayController.BattlefieldChanged -= new Action<GameplayController>(this.GameplayBattlefieldChanged);
        this.GameplayController.BattlefieldBuilt -= new Action<GameplayController>(this.GameplayBattlefieldBuilt);
        this.GameplayController.MatchIsEnded -= new Action<GameplayController, Turret>(this.MatchIsEnded);
    }

    public bool IsGameplayControllerValid(GameplayController gameplayController)
    {
        // Equals on a Unity object compares object identity, so this holds only for the exact
        // controller assigned to this view. Handlers can use it to ignore events from any other
        // controller.
        return gameplayController != null && gameplayController.Equals(this.GameplayController);
    }
}
