/*
 * Drives the in-battle tutorial. On Awake it hooks the gameplay controller's match-end event and
 * schedules BeginSequence half a second later. Each step it starts is wired to this controller's
 * start and completion handlers. The step is also given the gameplay, battlefield UI, block
 * selection and tutorial UI controllers. When the tracked match is about to end, it may set a
 * reward on the reported turret and then sets the shared account to the configured next level.
 */
using UnityEngine;

public class BattlefieldTutorialController : TutorialController
{
    #region Editor Fields
    [SerializeField]
    private GameplayController gameplayController;

    [SerializeField]
    private BattlefieldUIController uiController;

    [SerializeField]
    private BlockSelectionUIController blockSelectionUIController;

    [SerializeField]
    private bool listeningToBasicsEvents;

    [SerializeField]
    private bool listeningToLevelUpEvents;

    /// <summary>
    /// Zero means no reward is written; any other value replaces the turret's reward when the match
    /// ends.
    /// </summary>
    [SerializeField]
    private int matchReward;

    [SerializeField]
    private PlayerAccount.AccountLevel nextAccountLevel;
    #endregion

    #region Properties
    public GameplayController GameplayController { get { return gameplayController; } }

    public BattlefieldUIController UIController { get { return uiController; } }

    public BlockSelectionUIController BlockSelectionUIController { get { return blockSelectionUIController; } }

    public Turret PlayerTurret
    {
        get
        {
            if (GameplayController == null)
            {
                return null;
            }

            // Looked up on every access, so it follows the gameplay controller's current local
            // player index.
            return GameplayController.GetTurret(GameplayController.LocalPlayerTurretIndex);
        }
    }

    public Turret EnemyTurret
    {
        get
        {
            if (GameplayController == null)
            {
                return null;
            }

            return GameplayController.GetEnemyTurret(PlayerTurret);
        }
    }

    public NeutralZone NeutralZone
    {
        get
        {
            // Only the first neutral zone is exposed; a missing or empty list gives null.
            if (GameplayController.NeutralZones == null || GameplayController.NeutralZones.Count <= 0)
            {
                return null;
            }

            return GameplayController.NeutralZones[0];
        }
    }

    public bool ListeningToBasicsEvents { get { return listeningToBasicsEvents; } }

    public bool ListeningToLevelUpEvents { get { return listeningToLevelUpEvents; } }

    public int MatchReward { get { return matchReward; } }

    public PlayerAccount.AccountLevel NextAccountLevel { get { return nextAccountLevel; } }
    #endregion

    #region Monobehaviour
    public void Awake ()
    {
        BeginListeningToGameplayEvents();

        // start battle tutorial
        CancelInvoke("BeginSequence");
        // CancelInvoke first drops any call still pending, so each Awake leaves one BeginSequence
        // queued to run 0.5 seconds later.
        Invoke("BeginSequence", 0.5f);
    }

    public void OnDestroy ()
    {
        EndListeningToGameplayEvents();
    }
    #endregion

    #region Tutorial Controller Override
    public override void BeginNextStep ()
    {
        base.BeginNextStep();

        // Once the sequence has ended there is no current step to wire, so nothing else happens.
        if (StepSequenceDidEnd())
        {
            return;
        }

        TutorialStepController step = Steps[currentStepIndex];
        // Step handlers read these references through their StepController and return without
        // subscribing when they are null, so a step missing an assignment here would not complete
        // from its event.
        step.StepCompleted += CurrentStepCompleted;
        step.StepStarted += CurrentStepStarted;
        step.GameplayController = GameplayController;
        step.UIController = UIController;
        step.BlockSelectionUIController = BlockSelectionUIController;
        step.TutorialUIController = TutorialUIController;

        SetStepWidget(step);
    }
    #endregion

    #region Gameplay Controller Events
    private void BeginListeningToGameplayEvents ()
    {
        if (GameplayController == null)
        {
            return;
        }

        GameplayController.MatchWillEnd += MatchIsGoingToEnd;
    }

    private void EndListeningToGameplayEvents ()
    {
        if (GameplayController == null)
        {
            return;
        }

        GameplayController.MatchWillEnd -= MatchIsGoingToEnd;
    }

    private void MatchIsGoingToEnd(GameplayController gameplay, Turret turret)
    {
        // Ignores end notices from any other gameplay controller and notices that carry no turret.
        if (gameplay == null || gameplay != GameplayController || turret == null)
        {
            return;
        }

        if (MatchReward != 0)
        {
            turret.Reward = MatchReward;
        }

        // This runs even when MatchReward is zero.
        PlayerAccountController.SharedController.Level = NextAccountLevel;
    }
    #endregion
}
