/*
 * Holds an inspector-assigned list of sigils and exposes that same list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SigilsCollection : MonoBehaviour {
    [SerializeField]
    List<Sigil> sigilsCollectionList;

    public List<Sigil> SigilsCollectionList { get { return sigilsCollectionList; } }
}
