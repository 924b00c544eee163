using System;
using System.Collections.Generic;

/// <summary>
/// Lazily simulated values of one stat for one actor, one entry per level config.
/// </summary>
public class ActorStatProgression
{
    private List<float> statValues;

    public Actor Actor
    {
        get;
        set;
    }

    public string StatName
    {
        get;
        set;
    }

    public List<float> StatValues
    {
        get
        {
            if (statValues == null)
            {
                statValues = LoadStatValues();
            }
            return statValues;
        }
    }

    private List<float> LoadStatValues()
    {
        // Returns null when the actor or stat is missing, so StatValues can be null.
        if (Actor == null || string.IsNullOrEmpty(StatName))
        {
            return null;
        }
        CombatStat mainStat;
        if ((mainStat = Actor.GetStat(StatName)) == null)
        {
            return null;
        }
        var values = new List<float>();
        var value = mainStat.Amount.CompositeValue;
        foreach (ActorLevelConfig levelConfig in Actor.LevelConfigs)
        {
            ActorLevelBonus bonus;
            // A level without a bonus for this stat keeps the previous level's value.
            if ((bonus = levelConfig.Bonuses[StatName]) != null)
            {
                // Each bonus is applied to the previous level's result, so the values accumulate
                // from the base amount.
                value = bonus.Simulate(value);
            }
            values.Add(value);
        }
        return values;
    }

    public float GetValue(int level)
    {
        // Out-of-range levels read as zero instead of throwing.
        if (level < 0 || level >= StatValues.Count)
        {
            return 0f;
        }
        return StatValues[level];
    }
}
