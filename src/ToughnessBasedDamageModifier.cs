using UnityEngine;

/// <summary>
/// Adds flat damage based on current or missing toughness of either the target or the attacker.
/// </summary>
public class ToughnessBasedDamageModifier : Modifier {

	[SerializeField] Actor.Trait targetRequiredTrait;
	[SerializeField] bool usesTargetToughness;
	[SerializeField] bool basedOnMissingToughness;
	[SerializeField] float bonusDamagePercentage;

	public Actor.Trait TargetRequiredTrait { get { return targetRequiredTrait; } }
	public bool UsesTargetToughness { get { return usesTargetToughness; } }
	public bool BasedOnMissingToughness { get { return basedOnMissingToughness; } }

	/// <summary>
	/// True damage bonus from each point of comparison toughness. Percentage is represented as range 0 .. 100
	/// </summary>
	/// <value>The bonus damage per toughness point.</value>
	public float BonusDamagePercentage { get { return bonusDamagePercentage; } }

	public override ModifierContext CreateContext () {
		return new ToughnessBasedDamageModifierContext () { Modifier = this };
	}
}
