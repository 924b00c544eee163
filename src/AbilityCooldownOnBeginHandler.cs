/*
 * When gameplay begins, this gives the actor a cooldown context for the ability, so the ability
 * first waits out its cooldown.
 */
using UnityEngine;

public class AbilityCooldownOnBeginHandler : AbilityBeginGameplayHandler
{
    public override void AbilityBeganGameplay(Ability ability, Actor actor)
    {
        base.AbilityBeganGameplay(ability, actor);
        HandleGameplayBeginning(ability, actor);
    }

    void HandleGameplayBeginning(Ability ability, Actor actor)
    {
        // If either argument is null, no cooldown is added.
        if (ability == null || actor == null) { return; }

        actor.AddAbilityCooldownContext(ability);
    }
}
