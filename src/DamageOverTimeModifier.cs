/*
 * Timed modifier that spreads a total amount of damage or healing over its duration.
 * GetDamagePerSecond scales TotalAmount by the owner's listed stats, then the target's, and
 * divides by the composite duration. DamageCategory decides whether its context damages or heals.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclass of <see cref="TimedModifier"/> that applies damage over time to the selected target.
/// </summary>
public class DamageOverTimeModifier : TimedModifier
{
    [SerializeField] private float totalAmount;

    [SerializeField] private List<CombatStat> ownerBasedAmountStats;

    [SerializeField] private List<CombatStat> targetBasedAmountStats;

    [SerializeField] private DamageCateogry damageCategory;

    public float TotalAmount { get { return totalAmount; } }

    public List<CombatStat> OwnerBasedAmountStats { get { return ownerBasedAmountStats; } }

    public List<CombatStat> TargetBasedAmountStats { get { return targetBasedAmountStats; } }

    public DamageCateogry DamageCategory { get { return damageCategory; } }

    public float GetDamagePerSecond(Actor owner, Actor target, FloatLinearAttribute durationAttribute)
    {
        FloatLinearAttribute attribute = new FloatLinearAttribute(TotalAmount);
        CombatStatUtils.SetupAttribute(attribute, owner, OwnerBasedAmountStats);
        CombatStatUtils.SetupAttribute(attribute, target, TargetBasedAmountStats);

        float durationCompositeValue = durationAttribute.CompositeValue;
        // A non-positive duration returns the whole amount as the per-second rate; otherwise 60
        // over 3 seconds gives 20 per second.
        return durationCompositeValue > 0f ? attribute.CompositeValue / durationCompositeValue : attribute.CompositeValue;
    }

    /// <summary>
    /// Reported as negative for both the damage and the healing category.
    /// </summary>
    public override bool IsNegative { get { return true; } }

    public override ModifierContext CreateContext()
    {
        return new DamageOverTimeModifierContext { Modifier = this };
    }

    public enum DamageCateogry
    {
        Damage,
        Healing
    }
}
