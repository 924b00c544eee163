/*
 * After the delay, passes the first target, if it is a Collectible, to its pickup handling
 * together with the owner's container turret, and then completes. The effect completes even when
 * there is no collectible or no turret.
 */
using UnityEngine;

public class CollectiblePickUpEffect : AbilityEffect
{
    #region Properties
    public float PickUpRate
    {
        get { return pickUpRate; }
    }
    #endregion

    #region Fields
    [SerializeField] float pickUpRate;
    #endregion

    #region Event Handling
    public override void Perform(AbilityEffectContext context, AbilityActivationContext activationContext) 
    {
        base.Perform(context, activationContext);

        Collectible collectible = GetCollectibleTarget(context);
        HandlePickup(collectible, context, activationContext);
        activationContext.SetEffectCompleted(this);
    }

    Collectible GetCollectibleTarget(AbilityEffectContext context)
    {
        CombatActor target;
        // Returns null for an empty target list or a first target that is not a Collectible.
        if (context == null || (target = context.FirstTarget) == null) { return null; }

        return target as Collectible;
    }

    void HandlePickup(Collectible collectible, AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        CombatActor owner = GetOwnerCombatActor(activationContext);
        if (collectible == null || context == null || 
            owner == null || owner.ContainerTurret == null)
        {
            return;
        }

        // The amount is PickUpRate times the unscaled serialized Delay, not the stat-scaled total
        // delay; a rate of 5 and a delay of 0.5 give 2.5.
        collectible.HandlePickUp(owner.ContainerTurret, PickUpRate * Delay, context);
    }
    #endregion
}   
