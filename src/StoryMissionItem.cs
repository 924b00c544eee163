/*
 * Item configuration for a story mission that exposes read-only inspector data: a background icon
 * name, whether it starts unlocked, and the StoryMatchConfig held as its mission.
 */
using UnityEngine;

public class StoryMissionItem : ItemConfig {
    // Member
    [SerializeField] private string backgroundIconName;
    [SerializeField] private bool shouldStartUnlocked;
    [SerializeField] private StoryMatchConfig mission;

    public string BackgroundIconName {
        get { return backgroundIconName; }
    }

    public bool ShouldStartUnlocked {
        get { return shouldStartUnlocked; }
    }

    public StoryMatchConfig Mission {
        get { return mission; }
    }    
}
