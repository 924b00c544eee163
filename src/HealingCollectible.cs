/*
 * Collectible that, when granted to a turret, heals each allied target of that turret that has the
 * required traits.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclass of <see cref="Collectible"/> that grants healing rate power.
/// </summary>
public class HealingCollectible : Collectible
{
    [SerializeField] private float healingPerSecond;

    [SerializeField] private List<Actor.Trait> requiredTargetTraits;

    public float HealingPerSecond { get { return healingPerSecond; } }

    public List<Actor.Trait> RequiredTargetTraits { get { return requiredTargetTraits; } }

    public override void GrantPowerUp(Turret turret, float amount)
    {
        base.GrantPowerUp(turret, amount);
        HandleGrantPowerUp(turret, amount);
    }

    private void HandleGrantPowerUp(Turret turret, float amount)
    {
        // A missing turret or a non-positive amount grants no healing.
        if (turret == null || amount <= 0f)
        {
            return;
        }

        // Amount times the per-second rate: 5 per second with amount 4 heals each qualifying ally
        // by 20.
        float healingAmount = HealingPerSecond * amount;
        foreach (CombatActor combatActor in turret.GetAlliedTargets())
        {
            HandleGrantPowerUp(combatActor, healingAmount);
        }
    }

    private void HandleGrantPowerUp(CombatActor combatActor, float healingAmount)
    {
        if (combatActor == null || !combatActor.HasTraits(RequiredTargetTraits))
        {
            return;
        }

        // Heal ignores actors that are out of combat and caps the result at Toughness.
        combatActor.Heal(new FloatLinearAttribute(healingAmount));
    }
}
