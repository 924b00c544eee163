/*
 * Completes a given effect on an activation when a watched combat actor is dismissed. Setting
 * Actor moves the Dismissed subscription from the previous actor to the new one, so only one actor
 * is watched at a time.
 */
using UnityEngine;

public class ActorOutOfCombatEffectCompletion
{
    #region Properties
    public AbilityActivationContext AbilityActivationContext
    {
        get; 
        set;
    }

    public AbilityEffect Effect
    {
        get; 
        set;
    }

    public CombatActor Actor
    {
        get { return actor; }
        set 
        {
            EndListeningToActorEvents();
            actor = value;
            BeginListeningToActorEvents();
        }
    }
    #endregion


    #region Fields
    CombatActor actor;
    #endregion

    #region Event Battle
    void BeginListeningToActorEvents()
    {
        if (Actor == null) { return; }

        Actor.Dismissed += ActorDismissed;
    }

    public void ActorDismissed(Actor actor)
    {
        // AbilityActivationContext and Effect must already be set when the dismissal arrives, or
        // it is ignored.
        if (actor == null || AbilityActivationContext == null || Effect == null) { return; }

        AbilityActivationContext.SetEffectCompleted(Effect);
    }

    void EndListeningToActorEvents()
    {
        if (Actor == null) { return; }

        Actor.Dismissed -= ActorDismissed;
    }
    #endregion
}
