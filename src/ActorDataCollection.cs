/*
 * Keeps a serialized list of actors and stat names and lazily builds, for each actor, an
 * ActorStatProgressionCollection bound to that actor and the shared stat-name list. Clear drops
 * the built dictionary, so the next ActorStatsProgessions read rebuilds it with fresh progression
 * objects and discards any stat values they had simulated.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorDataCollection : MonoBehaviour
{
    [SerializeField] private List<Actor> actors;

    [SerializeField] private List<string> statNames;
    private Dictionary<Actor, ActorStatProgressionCollection> actorStatsProgessions;

    public List<Actor> Actors
    {
        get { return actors; }
    }

    public List<string> StatNames
    {
        get { return statNames; }
    }

    public Dictionary<Actor, ActorStatProgressionCollection> ActorStatsProgessions
    {
        get
        {
            if (actorStatsProgessions == null)
            {
                actorStatsProgessions = LoadActorStatsProgressions();
            }
            return actorStatsProgessions;
        }
    }
    #region Loading
    private Dictionary<Actor, ActorStatProgressionCollection> LoadActorStatsProgressions()
    {
        var progressions = new Dictionary<Actor, ActorStatProgressionCollection>();
        foreach (var actor in Actors)
        {
            var progression = new ActorStatProgressionCollection();
            progression.Actor = actor;
            progression.StatNames = StatNames;
            // A repeated actor keeps only its last collection, since the indexer overwrites.
            progressions[actor] = progression;
        }
        return progressions;
    }
    #endregion
    #region Utilities
    public void Clear()
    {
        actorStatsProgessions = null;
    }
    #endregion
}
