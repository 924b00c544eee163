/*
 * Applies a damage-over-time modifier frame by frame. Each update runs the timed base update
 * first, then acts only while IsValid holds. The modifier's DamageCategory then selects
 * DamageOverTime or HealingOverTime, which turn the per-second rate into this frame's amount and
 * have the owner deal it to, or heal, the target. Effectiveness factors are stored on a template
 * attribute that every tick's attribute is copied from.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Subclass of <see cref="TimedModifierContext"/> that applies damage over time to the selected target.
/// </summary>
public class DamageOverTimeModifierContext : TimedModifierContext
{
    private DamageOverTimeModifier DamageOverTimeModifier { get { return Modifier as DamageOverTimeModifier; } }

    private FloatLinearAttribute damageTemplateAttribute;

    public FloatLinearAttribute DamageTemplateAttribute { get { return damageTemplateAttribute ?? (damageTemplateAttribute = new FloatLinearAttribute()); } }

    private Dictionary<DamageOverTimeModifier.DamageCateogry, Action<float>> damageCategoryHandlers;
    /// <summary>
    /// Built lazily because the handlers are this instance's methods, which a field initializer
    /// cannot reference.
    /// </summary>
    private Dictionary<DamageOverTimeModifier.DamageCateogry, Action<float>> DamageCategoryHandlers
    {
        get
        {
            if (damageCategoryHandlers == null)
            {
                damageCategoryHandlers = new Dictionary<DamageOverTimeModifier.DamageCateogry, Action<float>>();
                damageCategoryHandlers[DamageOverTimeModifier.DamageCateogry.Damage] = DamageOverTime;
                damageCategoryHandlers[DamageOverTimeModifier.DamageCateogry.Healing] = HealingOverTime;
            }

            return damageCategoryHandlers;
        }
    }

    public override void UpdateModification(Actor runner, float elapsedDeltaTime)
    {
        base.UpdateModification(runner, elapsedDeltaTime);
        HandleUpdateModification(runner, elapsedDeltaTime);
    }

    private void HandleUpdateModification(Actor runner, float elapsedDeltaTime)
    {
        if (!IsValid)
        {
            return;
        }

        HandleDamageOverTime(elapsedDeltaTime);
    }

    private void HandleDamageOverTime(float elapsedDeltaTime)
    {
        Action<float> damageCategoryHandler;
        // A category with no handler does nothing.
        if (!DamageCategoryHandlers.TryGetValue(DamageOverTimeModifier.DamageCategory, out damageCategoryHandler))
        {
            return;
        }

        damageCategoryHandler.Invoke(elapsedDeltaTime);
    }

    private void DamageOverTime(float elapsedDeltaTime)
    {
        CombatActor combatActor = GetOwnerCombatActor();
        // Only an owner that is a CombatActor can deal the damage; otherwise the tick is skipped.
        if (combatActor == null)
        {
            return;
        }

        float damagePerSecond = DamageOverTimeModifier.GetDamagePerSecond(Owner, Target, Duration);
        // Rate times frame time: 20 per second over a 0.016-second frame deals 0.32.
        float damage = damagePerSecond * elapsedDeltaTime;

        // Copying the template keeps the factors set through SetEffectivenessFactor; only the base
        // value is replaced.
        FloatLinearAttribute damageAttribute = new FloatLinearAttribute(DamageTemplateAttribute);
        damageAttribute.BaseValue = damage;

        // This context is passed as the damage context, so DidTakeDamage listeners receive it.
        combatActor.DealDamage(Target, damageAttribute, this);
    }

    private void HealingOverTime(float elapsedDeltaTime)
    {
        CombatActor combatActor = GetOwnerCombatActor();
        if (combatActor == null)
        {
            return;
        }

        float healingPerSecond = DamageOverTimeModifier.GetDamagePerSecond(Owner, Target, Duration);
        float healing = healingPerSecond * elapsedDeltaTime;

        FloatLinearAttribute healingAttribute = new FloatLinearAttribute(DamageTemplateAttribute);
        healingAttribute.BaseValue = healing;

        combatActor.ApplyHealing(Target, healingAttribute);
    }

    private CombatActor GetOwnerCombatActor()
    {
        return Owner as CombatActor;
    }

    public override void SetEffectivenessFactor(string name, float factor)
    {
        // Factors are set on the template, so they scale the amount of every later tick.
        DamageTemplateAttribute.SetFactor(name, factor);
    }
}
