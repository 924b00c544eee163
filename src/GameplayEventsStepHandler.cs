/*
 * Completes a tutorial step on one configured gameplay event: either the battlefield being built
 * or the match about to end. A lazily built dictionary maps each enum value to a method that
 * subscribes to the matching gameplay controller event. StartHandler looks up and runs the method
 * for the selected value. Each event callback unsubscribes itself before completing the step.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameplayEventsStepHandler : StepHandler
{
    #region Public Members

    public enum GameplayEvent
    {
        GameplayStarted,
        GameplayEnded
    }
    #endregion

    #region Editor Fields
    [SerializeField]
    private GameplayEvent gameplayEventToListen;
    #endregion

    #region Private Members
    private Dictionary<GameplayEvent, System.Action> gameplayEventHandlers;

    public GameplayEvent GameplayEventToListen { get { return gameplayEventToListen; } }

    public Dictionary<GameplayEvent, System.Action> GameplayEventHandlers
    {
        // Built on first access and cached afterwards; both enum values are mapped.
        get { return gameplayEventHandlers ?? (gameplayEventHandlers = LoadGameplayEventHandlers()); }
    }

    private Dictionary<GameplayEvent, System.Action> LoadGameplayEventHandlers ()
    {
        Dictionary<GameplayEvent, System.Action> dictionary = new Dictionary<GameplayEvent, System.Action>();

        dictionary[GameplayEvent.GameplayStarted] = BeginListeningToGameplayStartedEvent;
        dictionary[GameplayEvent.GameplayEnded] = BeginListeningToGameplayEndedEvent;

        return dictionary;
    }
    #endregion

    #region Step Handler Override
    public override void StartHandler ()
    {
        // inherit
        base.StartHandler();

        // get the handler for the selected gameplay event
        System.Action gameplayEventHandler;
        // A value with no entry returns without subscribing, so the step would never complete on
        // its own.
        if (!GameplayEventHandlers.TryGetValue(GameplayEventToListen, out gameplayEventHandler))
        {
            return;
        }

        // invoke the handler to start listening
        gameplayEventHandler();
    }
    #endregion

    #region Gameplay Events
    private void BeginListeningToGameplayStartedEvent ()
    {
        if (StepController == null || StepController.GameplayController == null)
        {
            return;
        }
        // The subscription is made only when the step starts, so a battlefield built before then
        // is not seen.
        StepController.GameplayController.BattlefieldBuilt += GameplayStarted;
    }

    private void BeginListeningToGameplayEndedEvent ()
    {
        if (StepController == null || StepController.GameplayController == null)
        {
            return;
        }
        StepController.GameplayController.MatchWillEnd += GameplayEnded;
    }

    private void GameplayStarted (GameplayController gameplayController)
    {
        if (gameplayController == null)
        {
            return;
        }

        StepController.GameplayController.BattlefieldBuilt -= GameplayStarted;

        CompleteHandler();
    }

    private void GameplayEnded (GameplayController gameplayController, Turret turret)
    {
        // The step completes only when the reported turret's team still has at least one active
        // turret. With zero active turrets the notice is ignored and listening continues.
        if (gameplayController == null || turret == null || turret.Team == null || turret.Team.ActiveTurrets.Count <= 0)
        {
            return;
        }

        StepController.GameplayController.MatchWillEnd -= GameplayEnded;

        CompleteHandler();
    }
    #endregion
}
