/*
 * A tier of mastery items inside a MasteryTree. It reports its tree and level, and on enable it
 * links each item back to itself, in the editor as well as at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclass of <see cref="MonoBehaviour"/> that defines a tier present within an instance of <see cref="MasteryTree"/>.
/// </summary>
[ExecuteInEditMode]
public class MasteryTier : MonoBehaviour
{
	[SerializeField] private List<MasteryArchiveItem> masteryItems;

	public List<MasteryArchiveItem> MasteryItems { get { return masteryItems; } }

	public MasteryTree Tree { get; set; }

	public int Level { get; set; }

	public bool TryGetMasteryItem(string masteryIdentifier, out MasteryArchiveItem outMasteryItem)
	{
		outMasteryItem = null;

		if (string.IsNullOrEmpty(masteryIdentifier))
		{
			return false;
		}

		foreach(MasteryArchiveItem masteryItem in MasteryItems)
		{
			// Case-sensitive ordinal match; the first matching item wins.
			if (masteryIdentifier.Equals(masteryItem.Identifier))
			{
				outMasteryItem = masteryItem;
				return true;
			}
		}

		return false;
	}

	public bool IsSupportedBy(MasteryTier otherTier)
	{
		// True only when both tiers share a tree and this one is exactly one level higher, so
		// level 2 is supported by level 1.
		return Tree != null && otherTier != null && Tree.Equals(otherTier.Tree) && Level == otherTier.Level + 1;
	}

	public void OnEnable()
	{
		SetupMasteries();
	}

	private void SetupMasteries()
	{
		foreach (MasteryArchiveItem masteryItem in MasteryItems)
		{
			masteryItem.Tier = this;
		}
	}
}
