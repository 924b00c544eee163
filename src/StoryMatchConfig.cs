/*
 * MatchConfig variant that also holds a background prefab set in the inspector.
 */
using UnityEngine;

public class StoryMatchConfig : MatchConfig
{
    // Members
    [SerializeField] private GameObject backgroundPrefab;

    // Properties
    public GameObject BackgroundPrefab { get { return backgroundPrefab; } }
}
