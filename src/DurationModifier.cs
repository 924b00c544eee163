/*
 * Configures a scale factor for timed modifiers, limited by whether each modifier counts as
 * positive or negative.
 */
using UnityEngine;

/// <summary>
/// Subclass of <see cref="Modifier"/> that affects the duration of <see cref="TimedModifier"/> instances.
/// </summary>
public class DurationModifier : Modifier
{
	[SerializeField] private float scaleFactor;

	[SerializeField] private bool affectsPositiveModifiers;

	[SerializeField] private bool affectsNegativeModifiers;

	public float ScaleFactor { get { return scaleFactor; } }

	public bool AffectsPositiveModifiers { get { return affectsPositiveModifiers; } }

	public bool AffectsNegativeModifiers { get { return affectsNegativeModifiers; } }

	public bool CanAffectModifier(Modifier modifier)
	{
		// Null never qualifies; a negative modifier such as damage over time is affected only when
		// AffectsNegativeModifiers is set.
		return modifier != null && ((!modifier.IsNegative && AffectsPositiveModifiers) || (modifier.IsNegative && AffectsNegativeModifiers));
	}

    public override ModifierContext CreateContext()
    {
        return new DurationModifierContext { Modifier = this };
    }
}
