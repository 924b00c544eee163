/*
 * Ordered list of mastery tiers. On enable, in the editor too, it gives each tier this tree and
 * its list position as its level, and lookups search the tiers in order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclass of <see cref="MonoBehaviour"/> that defines a tree of tiers that determine the progression of active
/// masteries.
/// </summary>
[ExecuteInEditMode]
public class MasteryTree : MonoBehaviour
{
    [SerializeField] private List<MasteryTier> tiers;

    public List<MasteryTier> Tiers { get { return tiers; } }

    public bool TryGetMasteryItem(string masteryIdentifier, out MasteryArchiveItem masteryItem)
    {
        masteryItem = null;

        if (string.IsNullOrEmpty(masteryIdentifier))
        {
            return false;
        }

        foreach (MasteryTier tier in Tiers)
        {
            // The first tier holding the identifier wins; if none does, masteryItem ends as null.
            if (tier.TryGetMasteryItem(masteryIdentifier, out masteryItem))
            {
                return true;
            }
        }

        return false;
    }

    public void OnEnable()
    {
        SetupTiers();
    }

    private void SetupTiers()
    {
        foreach(MasteryTier tier in Tiers)
        {
            tier.Tree = this;
            // Level is the list index, so the first tier is level 0.
            tier.Level = Tiers.IndexOf(tier);
        }
    }
}
