/*
 * Per-activation state of one ability effect. It holds a duplicate-free list of combat-actor
 * targets in insertion order and a string-keyed bag of values that effects use for counters and
 * flags. Both collections are created on first access, and the context never reports itself as
 * continuous.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityEffectContext : Context
{
    #region Contexts
    public List<CombatActor> Targets
    {
        get { return targets ?? (targets = new List<CombatActor>()); }
    }

    public CombatActor FirstTarget
    {
        // This is the earliest added target, or null when there are none.
        get { return Targets.Count > 0 ? Targets[0] : null; }
    }

    List<CombatActor> targets;
    #endregion


    #region Data
    public Dictionary<string, object> Data
    {
        get { return data ?? (data = new Dictionary<string, object>()); }
    }

    Dictionary<string, object> data;
    #endregion


    #region Properties
    public override bool IsContinuous
    {
        get {  return false; }
    }
    #endregion


    #region Managing
    public void AddTargets(List<CombatActor> targets)
    {
        if (targets == null) {return;}

        foreach (CombatActor target in targets) {
            AddTarget(target);
        }
    }

    public void AddTarget(CombatActor target)
    {
        // Null and repeated targets are skipped, so each actor keeps the position where it was
        // first added.
        if (target == null || Targets.Contains(target)) { return; }

        Targets.Add(target);
    }

    public void RemoveTarget(CombatActor target)
    {
        if (target == null || !Targets.Contains(target)) { return; }

        Targets.Remove(target);
    }
    #endregion
}
