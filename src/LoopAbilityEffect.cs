/*
 * Repeats one configured sub-effect until it can no longer get targets. Each time the activation
 * reports that the sub-effect completed, this effect asks it for a new context and starts it
 * again. The loop ends, and this effect is marked completed, once the sub-effect returns no
 * context or a context without a first target.
 */
using UnityEngine;


public class LoopAbilityEffect : AbilityEffect
{
    [SerializeField]
    AbilityEffect effect;
    public AbilityEffect Effect
    {
        get
        {
            return effect;
        }
    }

    public override AbilityEffectContext GetContext(AbilityActivationContext activationContext)
    {
        if (Effect == null) {
            return null;
        }
        return new AbilityEffectContext();
    }

    /*
     * The effect under application repeats until it can no longer find a target.
     */
    public override void ContextStarted(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        base.ContextStarted(context, activationContext);
        if (!StartEffect(activationContext)) {
            activationContext.SetEffectCompleted(this);
        }
        activationContext.EffectCompleted += EffectWasCompleted;
    }

    bool StartEffect(AbilityActivationContext activationContext)
    {
        AbilityEffectContext context = Effect.GetContext(activationContext);
        if (context == null || context.FirstTarget == null) {
            return false;
        }
        // Stores the new context under the sub-effect before starting it, which replaces the
        // previous pass's entry.
        activationContext.EffectContexts[effect] = context;
        Effect.ContextStarted(context, activationContext);
        return true;
    }

    void EffectWasCompleted(AbilityActivationContext activationContext, AbilityEffect effect) 
    {
        // Completion events for other effects on the same activation are ignored; only the looped
        // sub-effect starts another pass.
        if (activationContext == null || effect == null || !Effect.Equals(effect)) {
            return;
        }
        if (!StartEffect(activationContext)) {
            activationContext.SetEffectCompleted(this);
        }

    }
        

    public override void Accept(IFoundationVisitor visitor)
    {
        visitor.Visit(this);
    }

}
