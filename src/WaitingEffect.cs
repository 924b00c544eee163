/*
 * Does nothing of its own: after the base Perform runs, it reports itself completed to the
 * activation straight away.
 */
using UnityEngine;


public class WaitingEffect : AbilityEffect
{
    public override void Perform(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        base.Perform(context, activationContext);
        activationContext.SetEffectCompleted(this);
    }

    public override void Accept(IFoundationVisitor visitor)
    {
        visitor.Visit(this);
    }
}
