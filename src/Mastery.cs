using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclass of <see cref="MonoBehaviour"/> that bundles modifier related to and designed around a particular mastery.
/// </summary>
public class Mastery : MonoBehaviour
{
	/// <summary>
	/// Marks whether this mastery's modifiers also apply to blocks.
	/// </summary>
	[SerializeField] private bool affectBlock;

	[SerializeField] private List<Modifier> modifiers;

	public bool AffectBlock { get { return affectBlock; } }

	public List<Modifier> Modifiers { get { return modifiers; } }
}
