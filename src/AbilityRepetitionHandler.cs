/*
 * On completion, this gives the same owner a fresh cooldown context for the same ability, so the
 * ability runs again after every cooldown.
 */
using UnityEngine;

public class AbilityRepetitionHandler : AbilityCompletionHandler
{
    public override void AbilityDidComplete(AbilityActivationContext activationContext)
    {
        if (activationContext == null) { return; }

        ActivateAbility(activationContext.Ability, activationContext.Owner);
    }

    void ActivateAbility(Ability ability, Actor owner)
    {
        // Nothing repeats when the activation has lost its ability or owner.
        if (ability == null || owner == null) { return; }

        owner.AddAbilityCooldownContext(ability);
    }    
}
