/*
 * Waits for a collectible and starts the pickup ability when one appears. Each frame, after the
 * base delay handling, it asks the targeting policy for a collectible. If it finds one, it
 * activates PickUpAbility on the owner once per context, using a flag in Data. On frames with no
 * collectible, it advances a separate wait counter and completes the effect once that counter
 * reaches WaitingTime.
 */
using UnityEngine;

public class CollectibleGatheringEffect : AbilityEffect 
{
    #region Properties
    public float WaitingTime
    {
        get { return waitingTime; }
    }

    public Ability PickUpAbility
    {
        get { return pickUpAbility; } 
    }

    public AbilityEffect PickUpEffect
    {
        get 
        {
            if (PickUpAbility == null) { return null; }

            // This is the first effect GetEffects returns for the pickup trait, or null when there
            // is no pickup ability or no match.
            var effects = PickUpAbility.GetEffects(AbilityEffect.Trait.CollectiblePickUp);
            if (effects == null || effects.Count <= 0) { return null; }

            return effects[0];
        }
    }
    #endregion


    #region Fields
    [SerializeField] float waitingTime;
    [SerializeField] Ability pickUpAbility;
    #endregion


    #region ContextData
    public const string GatheringInProgressContextDataKey = "CollectibleGatheringInProgressContextDataKey";
    public const string WaitElapsedContextDataKey = "CollectibleWaitElapsedContextDataKey";
    #endregion


    #region Event Handling
    /// <summary>
    /// No targeting happens here, unlike the base, so the activation is not abandoned when nothing
    /// is in range at the start.
    /// </summary>
    public override AbilityEffectContext GetContext(AbilityActivationContext activationContext) 
    {
        CombatActor owner = GetOwnerCombatActor(activationContext);
        if (owner == null) { return null; }

        return new AbilityEffectContext();
    }

    public override void ContextStarted(AbilityEffectContext context, AbilityActivationContext activationContext) 
    {
        base.ContextStarted(context, activationContext);

        // The wait is counted under its own key, apart from the delay the base counts.
        context.Data[WaitElapsedContextDataKey] = 0.0f;
    }

    public override void ContextUpdated(AbilityEffectContext context, AbilityActivationContext activationContext) 
    {
        // The base runs first and advances the delay counter; DidFinishWaiting advances the wait
        // counter.
        base.ContextUpdated(context, activationContext);

        Collectible collectible;
        if ((collectible = GetCollectible(context, activationContext)) != null) { 
            BeginPickUp(context, activationContext);
        }

        // The wait counter advances only on frames without a collectible. With a WaitingTime of 2,
        // the effect completes after about 2 seconds of such frames in total, even if a pickup has
        // already started.
        if (collectible == null && DidFinishWaiting(context)) { activationContext.SetEffectCompleted(this); }
    } 

    Collectible GetCollectible(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        CombatActor owner = GetOwnerCombatActor(activationContext);
        if (owner == null || context == null) { return null; }

        var objects = Targeting.GetTargets(owner);
        if (objects == null || objects.Count <= 0) { return null; }

        return objects[0] as Collectible;
    }

    void BeginPickUp(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        // The flag's presence, not its value, blocks a second activation of the pickup ability.
        if (context == null || context.Data.ContainsKey(GatheringInProgressContextDataKey) ||
            PickUpAbility == null) { return; } 

        context.Data[GatheringInProgressContextDataKey] = true;

        Actor owner = activationContext.Owner;
        owner.ActivateAbility(PickUpAbility);
    }

    bool DidFinishWaiting(AbilityEffectContext context)
    {
        object totalWaitElaspedValue;
        // When the context holds targets, waiting never finishes and the counter stays unchanged.
        if (context == null || context.Targets.Count > 0 || 
            !context.Data.TryGetValue(WaitElapsedContextDataKey, out totalWaitElaspedValue)) { return false; }

        float waitElapsed = (float) totalWaitElaspedValue + Time.deltaTime;
        context.Data[WaitElapsedContextDataKey] = waitElapsed;

        // This test is inclusive, unlike the strict delay test in the base class.
        return waitElapsed >= WaitingTime;
    }
    #endregion
}
