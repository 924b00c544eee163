/*
 * Tracks one story mission's item and its unlocked and completed flags. Every setter raises
 * Changed with this entry, even when the assigned value equals the current one.
 */
using System;
using UnityEngine;

[Serializable] 
public class StoryMissionEntry {
    // Members
    [SerializeField] private StoryMissionItem storyMissionItem;
    [SerializeField] private bool unlocked;
    [SerializeField] private bool completed;

    // Events
    public event Action<StoryMissionEntry> Changed;

    // Properties
    public StoryMissionItem StoryMissionItem
    {
        get { return storyMissionItem; }
        set {
            storyMissionItem = value;
            NotifyChanged();
        }
    }

    private void NotifyChanged()
    {
        EventUtilities.Notify(Changed, this);
    }

    public bool Unlocked
    {
        get { return unlocked; }
        set {
            unlocked = value;
            NotifyChanged();
        }
    }

    public bool Completed
    {
        get { return completed; }
        set {
            completed = value;
            NotifyChanged();
        }
    }
}
