/*
 * A stat setter whose value is the number of floors between the owner's zone and the first target.
 * For example, floors 2 and 5 give 3, and missing input gives 0.
 */
using UnityEngine;

public class BlockDistanceSetterEffect : StatSetterEffect
{
    #region Event Handling
    public override float GetStatValue(AbilityEffectContext context, AbilityActivationContext activationContext)
    {
        CombatActor owner = GetOwnerCombatActor(activationContext);
        if (context == null || context.Targets.Count <= 0 || activationContext == null || owner == null) { return 0.0f; }

        int ownerFloorIndex = owner.Zone.FloorIndex;       
        int targetFloorIndex = context.FirstTarget.FloorIndex;

        return Mathf.Abs(ownerFloorIndex - targetFloorIndex);
    }
    #endregion
}
