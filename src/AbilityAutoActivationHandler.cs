/*
 * When a cooldown expires, this either queues the serialized modifier on a combat-actor owner or,
 * for any other owner, activates the ability again straight away. The base expiration handling
 * runs first.
 */
using UnityEngine;

public class AbilityAutoActivationHandler : AbilityCooldownExpirationHandler
{
    #region Fields
	[SerializeField] AbilityActivationModifier modifier;
    #endregion

    #region Properties
    public AbilityActivationModifier Modifier
    {
        get { return modifier; }
    }
    #endregion
    
	#region Event Handling
    public override void CooldownDidExpire(AbilityCooldownContext cooldownContext) 
    {
        base.CooldownDidExpire(cooldownContext);
        HandleCooldownExpiration(cooldownContext);
    }

    void HandleCooldownExpiration(AbilityCooldownContext cooldownContext)
    {
        if (Modifier == null || 
            cooldownContext == null || 
            cooldownContext.Ability == null) 
        { 
            return; 
        }

        // The modifier path returns true and replaces direct activation. Owners that are not
        // combat actors fall back to ActivateAbility.
        if (!CouldCreateModifierContext(cooldownContext))
        {
            cooldownContext.Owner.ActivateAbility(cooldownContext.Ability);
        }
    }

    bool CouldCreateModifierContext(AbilityCooldownContext cooldownContext)
    {
        CombatActor owner = cooldownContext.Owner as CombatActor;
        if (owner == null) { return false; }

        ModifierContext modifierContext = Modifier.CreateContext(cooldownContext.Ability);
        // The modifier is created for the ability and both owned by and aimed at the same actor.
        modifierContext.Owner = owner;
        modifierContext.Target = owner;

        // Adding the modifier context to the owner is the whole of this path, and no ability is
        // activated here.
        owner.AddModifierContext(modifierContext);

        return true;
    }
    #endregion
}
