/*
 * Turns a configured flat amount into a hit from one combat actor on another. ApplyDamage builds a
 * FloatLinearAttribute from Amount and lets CombatStatUtils fold in the owner's stats, then the
 * target's. It then sends the result through the owner's DealDamage. ApplyHealing sends the bare
 * Amount through the owner's ApplyHealing with no stat scaling. Both do nothing unless
 * CanBeApplied holds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclass of <see cref="MonoBehaviour"/> that encapsulates combat damage.
/// </summary>
public class CombatDamage : MonoBehaviour
{
    [SerializeField] private float amount;

    [SerializeField] private List<CombatStat> ownerBasedStats;

    [SerializeField] private List<CombatStat> targetBasedStats;

    public float Amount { get { return amount; } }

    public List<CombatStat> OwnerBasedStats { get { return ownerBasedStats; } }

    public List<CombatStat> TargetBasedStats { get { return targetBasedStats; } }

    public virtual void ApplyDamage(CombatActor owner, CombatActor target, Context context)
    {
        if (!CanBeApplied(owner, target))
        {
            return;
        }

        FloatLinearAttribute damage = new FloatLinearAttribute(Amount);
        SetupAttribute(damage, owner, target);
        owner.DealDamage(target, damage, context);
    }

    public bool CanBeApplied(CombatActor owner, CombatActor target)
    {
        // Requires the target to be in combat, so hits on defeated targets are dropped before any
        // attribute is built.
        return owner != null && target != null && target.IsInCombat;
    }

    private void SetupAttribute(FloatLinearAttribute damage, Actor owner, Actor target)
    {
        if (damage == null)
        {
            return;
        }

        CombatStatUtils.SetupAttribute(damage, owner, OwnerBasedStats);
        CombatStatUtils.SetupAttribute(damage, target, TargetBasedStats);
    }

    public virtual void ApplyHealing(CombatActor owner, CombatActor target, Context context)
    {
        if (!CanBeApplied(owner, target))
        {
            return;
        }

        owner.ApplyHealing(target, new FloatLinearAttribute(Amount));
    }
}
