/*
 * On completion, and after the base handling, this gives the same owner a cooldown for the
 * serialized chained ability.
 */
using UnityEngine;

public class AbilityChainHandler : AbilityCompletionHandler
{
    #region Fields
	[SerializeField] Ability chainedAbility;
    #endregion


    #region properties
    public Ability ChainedAbility
    {
        get { return chainedAbility; }
    }
    #endregion

    #region Event Handling
    public override void AbilityDidComplete(AbilityActivationContext activationContext)
    {
        base.AbilityDidComplete(activationContext);
        HandleAbilityCompletion(activationContext);
    }

    void HandleAbilityCompletion(AbilityActivationContext activationContext) 
    {
        if (activationContext == null) { return; }

        Actor owner = activationContext.Owner;
        if (owner == null || ChainedAbility == null) { return; }

        // The chained ability starts through a cooldown context rather than an immediate
        // activation. If no chained ability is set, nothing happens.
        owner.AddAbilityCooldownContext(ChainedAbility);
    }
    #endregion
}
