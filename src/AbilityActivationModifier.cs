/// <summary>
/// Subclass of <see cref="Modifier"/> that attempts to activate a desired <see cref="Ability"/>, and removes itself if
/// it has been successful.
/// </summary>
public class AbilityActivationModifier : Modifier
{
	public override bool IsNegative { get { return false; } }

	public override ModifierContext CreateContext()
	{
		return CreateContext(null);
	}

	public ModifierContext CreateContext(Ability ability)
	{
		return new AbilityActivationModifierContext { Modifier = this, Ability = ability };
	}
}

/// <summary>
/// Subclass of <see cref="ModifierContext"/> that supports <see cref="AbilityActivationModifier"/>.
/// </summary>
public class AbilityActivationModifierContext : ModifierContext
{
	public Ability Ability { get; set; }

	public override void UpdateModification(Actor runner, float elapsedDeltaTime)
	{
		base.UpdateModification(runner, elapsedDeltaTime);

		// Retries activation on every update and removes itself only after it succeeds. With no
		// ability set it keeps trying.
		if (Target.ActivateAbility(Ability))
		{
			runner.RemoveModifierContext(this);
		}
	}
}
