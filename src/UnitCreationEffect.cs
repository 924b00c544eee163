/*
 * Spawns a copy of a unit prefab into the owner's unit zone when the effect's context starts.
 * GetContext returns null when there is no prefab or no zone, so a context exists only when
 * spawning is possible. CreateUnit checks both again before it instantiates.
 */
using UnityEngine;


public class UnitCreationEffect : AbilityEffect
{
    [SerializeField]
    Unit unitPrefab;

    public Unit UnitPrefab
    {
        get
        {
            return unitPrefab;
        }
    }

    public override AbilityEffectContext GetContext(AbilityActivationContext activationContext)
    {
        if (UnitPrefab == null || GetUnitZone(activationContext) == null) {
            return null;
        }
        return new AbilityEffectContext();
    }

    ICombatZone GetUnitZone(AbilityActivationContext activationContext)
    {
        if (activationContext == null || activationContext.Owner == null) {
            return null;
        }
        return activationContext.Owner.UnitZone;
    }

    public override void ContextStarted(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        base.ContextStarted(context, activationContext);
        CreateUnit(context, activationContext);
    }

    void CreateUnit(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        ICombatZone unitZone = GetUnitZone(activationContext);
        if (UnitPrefab == null || unitZone == null) {
            return;
        }
        // The copy takes the prefab's name, dropping the "(Clone)" suffix that Instantiate adds,
        // and keeps a reference to its source prefab.
        Unit unit = Instantiate(UnitPrefab);
        unit.name = UnitPrefab.name;
        unit.Prefab = UnitPrefab;
        var actorOutOfCombat = new ActorOutOfCombatEffectCompletion();
        actorOutOfCombat.AbilityActivationContext = activationContext;
        actorOutOfCombat.Effect = this;
        actorOutOfCombat.Actor = unit;
        // The unit joins the zone only after its name and prefab fields are set.
        unitZone.AddActor(unit);

    }

    public override void Accept(IFoundationVisitor visitor)
    {
        visitor.Visit(this);
    }
    
}
