/*
 * Completes an effect when the owner of a linked activation reports that an ability finished.
 * Setting LinkedAbilityActivationContext moves the AbilityFinished subscription from the old
 * context's owner to the new one's.
 */
using UnityEngine;

public class LinkedEffectCompletion
{
    #region Properties
    public AbilityEffect Effect
    {
        get; 
        set;
    }

    public AbilityActivationContext LinkedAbilityActivationContext
    {
        get { return linkedAbilityActivationContext; }
        set 
        {
            EndListeningToLinkedAbilityContext();
            linkedAbilityActivationContext = value;
            BeginListeningToLinkedAbilityContext();
        }
    }
    #endregion

    #region Fields
    AbilityActivationContext linkedAbilityActivationContext;
    #endregion

    #region Event Battle
    void BeginListeningToLinkedAbilityContext()
    {
        if (LinkedAbilityActivationContext == null) { return; }

        // The linked context needs a non-null Owner when it is assigned, because the subscription
        // is made on that owner.
        LinkedAbilityActivationContext.Owner.AbilityFinished += LinkedAbilityFinished;
    }

    public void LinkedAbilityFinished(Actor owner, AbilityActivationContext abilityActivationContext)
    {
        if (owner == null || abilityActivationContext == null) { return; }
        
        // Completion goes to the activation context the event passes in, not the stored linked
        // one. If Effect has no context there, SetEffectCompleted does nothing.
        abilityActivationContext.SetEffectCompleted(Effect);
    }

    void EndListeningToLinkedAbilityContext()
    {
        if (LinkedAbilityActivationContext == null) { return; }

        LinkedAbilityActivationContext.Owner.AbilityFinished -= LinkedAbilityFinished;
    }
    #endregion
}
