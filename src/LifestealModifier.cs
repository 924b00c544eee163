using UnityEngine;

/// <summary>
/// Heals the owner by a share of the damage it deals to enemies carrying the required trait.
/// </summary>
public class LifestealModifier: Modifier
{
	[SerializeField] Actor.Trait enemyRequiredTrait;
	[SerializeField] float percentageStolen;

	#region Public API

	public Actor.Trait EnemyRequiredTrait { get { return enemyRequiredTrait; } }

	/// <summary>
	/// Percentage of damage dealt stolen back as health by the owner. Ranges between 0 and 100.
	/// </summary>
	public float PercentageStolen { get { return percentageStolen; } }

	#endregion

	#region Modifier

	public override ModifierContext CreateContext () {
		return new LifestealModifierContext () { Modifier = this };
	}

	#endregion
}
