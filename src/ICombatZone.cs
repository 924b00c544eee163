/*
 * Contract for a battlefield zone tied to a team, a turret and a floor index. It holds actors,
 * raises events as they are added or removed, and answers target queries split into allied,
 * opposing and neutral lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ICombatZone
{
    GameObject GameObject
    {
        get;
    }

    event Action<ICombatZone, Actor> ActorAdded;
    event Action<ICombatZone, Actor> ActorRemoved;

    Transform GraveyardContainerTransform
    {
        get;
    }

    Turret ContainerTurret
    {
        get;
    }

    Team Team
    {
        get;
    }

    void AddActor(Actor actor);
    void RemoveActor(Actor actor);

    CombatActor GetAutoTarget(CombatActor source);

    List<CombatActor> GetAlliedTargets();
    List<CombatActor> GetOpposingTargets();
    List<CombatActor> GetNeutralTargets();

    List<CombatActor> GetCombatActors();
    List<Actor> GetNeutralActors();

    int FloorIndex
    {
        get;
    }

    CombatActor SelfCombatActor
    {
        get;
    }
}
