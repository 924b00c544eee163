/*
 * A combat actor a turret can pick up. A pickup grants a power-up capped at the current toughness
 * and deals that same amount as damage to itself. A notification is published when its gameplay
 * begins.
 */
using UnityEngine;

public class Collectible : CombatActor
{
	public const string GameplayBeganNotificationName = "CollectibleGameplayBeganNotificationName";
	
	public override void BeginGameplay()
	{
		base.BeginGameplay();
		
		NotificationCenter.DefaultCenter.PublishNotification(new Notification(this, GameplayBeganNotificationName));
	}
	
	public void HandlePickUp(Turret turret, float amount, Context context)
	{
		// Pickups outside combat are ignored.
		if (!IsInCombat)
			return;
		
		// For example, an amount of 5 against toughness 3 grants 3 and deals 3 damage.
		float validPowerUp = Mathf.Min(amount, CurrentToughness);
		GrantPowerUp(turret, validPowerUp);
		TakeDamage(this, new FloatLinearAttribute(validPowerUp), context);
	}
	
	public virtual void GrantPowerUp(Turret turret, float amount)
	{
	}
	
	public virtual void PerformPowerUp(AbilityActivationContext activationContext)
	{
	}
	
	public virtual Ability GetPowerUpAbility()
	{
		return null;
	}

	public override void Dismiss()
	{
		base.Dismiss();
	}

	public override void Accept(IFoundationVisitor visitor)
	{
		if (visitor == null)
			return;
		
		visitor.Visit(this);
	}
}
