/*
 * Overwrites one named stat on the ability's owner with the value from GetStatValue, then marks
 * the effect completed. The base method returns 0, and subclasses can override it to supply
 * another value.
 */
using UnityEngine;


public class StatSetterEffect : AbilityEffect
{
    [SerializeField]
    string statName;
    public string StatName
    {
        get
        {
            return statName;
        }
    }

    public override void Perform(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        base.Perform(context, activationContext);
        CombatActor combatActor = GetOwnerCombatActor(activationContext);
        // The targets only decide whether the effect runs; the stat that changes belongs to the
        // owner, not to the targets.
        if (context == null || context.Targets.Count <= 0 || activationContext == null || combatActor == null) {
            return;
        }
        CombatStat combatStat = combatActor.GetStat(StatName);
        if (combatStat == null) {
            return;
        }
        float statValue = GetStatValue(context, activationContext);
        combatStat.Amount = new FloatLinearAttribute(statValue);
        activationContext.SetEffectCompleted(this);
    }

    public virtual float GetStatValue(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        return 0f;
    }
}
