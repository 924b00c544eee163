/*
 * Lazily creates one ActorStatProgression per stat name for a single actor and looks up a stat's
 * value at a level through it. Actor and StatNames must be set before Progressions is first read,
 * because the dictionary is built once from them and not rebuilt when they change.
 */
using System.Collections.Generic;

public class ActorStatProgressionCollection
{
    private Dictionary<string, ActorStatProgression> progressions;

    public Actor Actor
    {
        get;
        set;
    }

    public List<string> StatNames
    {
        get;
        set;
    }

    public Dictionary<string, ActorStatProgression> Progressions
    {
        get
        {
            if (progressions == null)
            {
                progressions = LoadProgressions();
            }
            return progressions;
        }
    }
    #region Loading
    private Dictionary<string, ActorStatProgression> LoadProgressions()
    {
        var progressions = new Dictionary<string, ActorStatProgression>();
        foreach (var statName in StatNames)
        {
            var progression = new ActorStatProgression();
            progression.Actor = Actor;
            progression.StatName = statName;
            progressions[statName] = progression;
        }
        return progressions;
    }
    #endregion
    #region Utilities
    public float GetStatValue(string statName, int level)
    {
        ActorStatProgression actorStatProgression;
        // A null or empty name, an unknown stat or an out-of-range level all return 0, which
        // cannot be told apart from a real zero value.
        if (string.IsNullOrEmpty(statName) || !Progressions.TryGetValue(statName, out actorStatProgression))
        {
            return 0f;
        }
        return actorStatProgression.GetValue(level);
    }
    #endregion
}
