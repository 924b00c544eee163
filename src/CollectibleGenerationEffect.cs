/*
 * An ability effect that makes its owning CollectibleGenerator spawn one collectible when
 * performed. GetContext returns null when the activation's owner is not a generator.
 */
using UnityEngine;

public class CollectibleGenerationEffect : AbilityEffect
{
	public override AbilityEffectContext GetContext(AbilityActivationContext activationContext)
	{
		CollectibleGenerator collectibleGenerator = GetOwnerCollectibleGenerator(activationContext);
		
		if (collectibleGenerator == null)
			return null;
		
		return new AbilityEffectContext();
	}

	private CollectibleGenerator GetOwnerCollectibleGenerator(AbilityActivationContext activationContext)
	{
		return activationContext == null ? null : activationContext.Owner as CollectibleGenerator;
	}

	public override void Perform(AbilityEffectContext context, AbilityActivationContext activationContext)
	{
		base.Perform(context, activationContext);
		
		HandlePerform(context, activationContext);
		// Marked completed in the same call even when the owner is not a generator, so the effect
		// never stays pending.
		activationContext.SetEffectCompleted(this);
	}

	private void HandlePerform(AbilityEffectContext context, AbilityActivationContext activationContext)
	{
		CollectibleGenerator collectibleGenerator = GetOwnerCollectibleGenerator(activationContext);
		if (collectibleGenerator == null)
			return;
		
		collectibleGenerator.GenerateCollectible();
	}
}
