/*
 * Renders an ActorDataCollection as text with one line per stat and actor, grouped by stat: the
 * actor's name and the stat joined by a dash, then each simulated level value after a comma.
 */
using System.Collections.Generic;

public class ActorDataCollectionCsvAdapter
{
    public string GetDataCollectionRepresentation(ActorDataCollection dataCollection)
    {
        if (dataCollection == null)
        {
            return null;
        }
        var result = string.Empty;
        foreach (var statName in dataCollection.StatNames)
        {
            // Example: stats HP and Atk with actors A and B give the lines A-HP, B-HP, A-Atk,
            // B-Atk, each like A-HP,10,12 and ending in a newline.
            result += GetStatNameRepresentation(dataCollection, statName);
        }
        return result;
    }

    private string GetStatNameRepresentation(ActorDataCollection dataCollection, string statName)
    {
        if (string.IsNullOrEmpty(statName))
        {
            // A null result adds nothing when concatenated, so an empty stat name simply yields no
            // lines.
            return null;
        }
        var result = string.Empty;
        foreach (var actor in dataCollection.Actors)
        {
            result += GetActorStatNameRepresentation(dataCollection, actor, statName) + "\n";
        }
        return result;
    }

    private string GetActorStatNameRepresentation(ActorDataCollection dataCollection, Actor actor, string statName)
    {
        if (actor == null)
        {
            return null;
        }
        var result = actor.name + "-" + statName;
        var progressions = dataCollection.ActorStatsProgessions[actor];
        var progression = progressions.Progressions[statName];
        List<float> statValues = progression.StatValues;
        foreach (var value in statValues)
        {
            result += "," + value;
        }
        return result;
    }
}
