/*
 * Adds a lingering effect to a CombatDamage hit: after the immediate damage or healing, a fresh
 * context of the configured DamageOverTimeModifier, carrying owner and target, is attached to the
 * target.
 */
using UnityEngine;

/// <summary>
/// Subclass of <see cref="CombatDamage"/> that deals damage-over-time.
/// </summary>
public class CombatDamageOverTime : CombatDamage
{
    [SerializeField] private DamageOverTimeModifier modifier;

    public DamageOverTimeModifier Modifier { get { return modifier; } }

    public override void ApplyDamage(CombatActor owner, CombatActor target, Context context)
    {
        base.ApplyDamage(owner, target, context);
        ApplyOverTimePortion(owner, target);
    }

    private void ApplyOverTimePortion(CombatActor owner, CombatActor target)
    {
        // Checked after the immediate hit, so a hit that takes the target out of combat attaches
        // no lasting effect.
        if (!CanBeApplied(owner, target) || Modifier == null)
        {
            return;
        }

        ModifierContext context = Modifier.CreateContext();
        context.Owner = owner;
        context.Target = target;
        target.AddModifierContext(context);
    }

    public override void ApplyHealing(CombatActor owner, CombatActor target, Context context)
    {
        base.ApplyHealing(owner, target, context);
        ApplyOverTimePortion(owner, target);
    }
}
