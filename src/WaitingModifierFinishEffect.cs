/*
 * Completes only when a configured modifier reports that one of its contexts has ended. On start
 * it records the activation against that modifier and subscribes to the modifier's end event. The
 * first end event after that completes the recorded activation, removes the entry and
 * unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;


public class WaitingModifierFinishEffect : AbilityEffect
{
    [SerializeField]
    Modifier modifierToWait;
    public Modifier ModifierToWait
    {
        get
        {
            return modifierToWait;
        }
    }
    /// <summary>
    /// Created on first read through the Modifiers property, so code should go through the property
    /// rather than this field.
    /// </summary>
    Dictionary<Modifier, AbilityActivationContext> modifiers;
    Dictionary<Modifier, AbilityActivationContext> Modifiers
    {
        get
        {
            if (modifiers == null) {
                modifiers = new Dictionary<Modifier, AbilityActivationContext>();
            }
            return modifiers;
        }
    }


    public override AbilityEffectContext GetContext(AbilityActivationContext activationContext)
    {
        if (ModifierToWait == null) {
            return null;
        }
        return new AbilityEffectContext();
    }

    public override void ContextStarted(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        base.ContextStarted(context, activationContext);
        if (ModifierToWait == null) {
            return;
        }
        Modifiers[ModifierToWait] = activationContext;
        ModifierToWait.ModifierContextEnded += TimedModifierContextHasFinished;
    }

    void TimedModifierContextHasFinished(Modifier modifier)
    {
        // End events for a modifier with no recorded activation are ignored.
        if (modifier == null || !Modifiers.ContainsKey(modifier)) {
            return;
        }
        Modifiers[modifier].SetEffectCompleted(this);
        Modifiers.Remove(modifier);
        ModifierToWait.ModifierContextEnded -= TimedModifierContextHasFinished;
    }


    public override void Accept(IFoundationVisitor visitor)
    {
        visitor.Visit(this);
    }

}
