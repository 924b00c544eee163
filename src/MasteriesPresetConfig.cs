/*
 * Inspector data linking one block identifier to a list of mastery identifiers, exposed read-only
 * with no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasteriesPresetConfig : MonoBehaviour {
    [SerializeField]
    private string blockIdentifier;

    [SerializeField]
    private List<string> masteriesIdentifierPreset;

    public string BlockIdentifier {
        get {
            return blockIdentifier;
        }
    }

    public List<string> MasteriesIdentifierPreset {
        get {
            return masteriesIdentifierPreset;
        }
    }
}
