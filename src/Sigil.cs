/*
 * Inspector data that pairs a modifier with an integer level and exposes both.
 */
using UnityEngine;

public class Sigil : MonoBehaviour {
    [SerializeField]
    Modifier modifier;

    [SerializeField]
    int level;

    public Modifier Modifier { get { return modifier; } }
    public int Level { get { return level; } }
}
