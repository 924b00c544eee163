/*
 * Tracks a combat actor's toughness pool and runs the damage, death, healing and defeat flow
 * between two actors. An attacker calls DealDamage or Kill, which wrap the target's TakeDamage or
 * Die in Will/Did events. The target then lowers CurrentToughness, whose setter clamps the value
 * and raises its own events. Once the actor is out of combat, it reports the defeat to the
 * instigator through DefeatedTarget and dismisses itself. Being in combat needs both a Zone and
 * positive toughness, and the zone-derived properties return null without a Zone.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclass of <see cref="Actor"/> that represents a combat-capable entity.
/// </summary>
public class CombatActor : Actor
{
	[SerializeField] private float toughness;

	[SerializeField] private float currentToughness;

	public event System.Action<CombatActor, CombatActor, FloatLinearAttribute> WillDealDamage;

	public event System.Action<CombatActor, CombatActor, FloatLinearAttribute> DidDealDamage;

	public event System.Action<CombatActor, CombatActor> WillKill;

	public event System.Action<CombatActor, CombatActor> DidKill;

	public event System.Action<CombatActor, FloatLinearAttribute> WillTakeDamage;

	public event System.Action<CombatActor, FloatLinearAttribute, Context> DidTakeDamage;

	public event System.Action<CombatActor> WillDie;

	public event System.Action<CombatActor> DidDie;

	public event System.Action<CombatActor, CombatActor> PutOutOfCombat;

	public event System.Action<CombatActor, CombatActor> DidDefeatTarget;

	public event System.Action<CombatActor, CombatActor, FloatLinearAttribute> DidApplyHealing;

	public event System.Action<CombatActor, FloatLinearAttribute> DidHeal;

	public event System.Action<CombatActor> WillSetCurrentToughness;

	public event System.Action<CombatActor> DidSetCurrentToughness;

	public float Toughness { get { return toughness; } private set { toughness = value; } }

	public float CurrentToughness
	{
		get { return currentToughness; }
		private set
		{
			EventUtilities.Notify(WillSetCurrentToughness, this);
			// Clamping keeps the value between 0 and Toughness: with Toughness 100 and 30 left, 50
			// damage gives -20, which is stored as 0.
			currentToughness = Mathf.Clamp(value, 0f, Toughness);
			EventUtilities.Notify(DidSetCurrentToughness, this);
		}
	}

	/// <summary>
	/// Zero toughness or no Zone means out of combat, and then TakeDamage, Die, Heal and ability
	/// activation all refuse to act.
	/// </summary>
	public bool IsInCombat { get { return Zone != null && CurrentToughness > 0f; } }

	public CombatActor AutoTarget { get { return Zone == null ? null : Zone.GetAutoTarget(this); } }

	public List<CombatActor> AlliedTargets { get { return Zone == null ? null : Zone.GetAlliedTargets(); } }

	public List<CombatActor> OpposingTargets { get { return Zone == null ? null : Zone.GetOpposingTargets(); } }

	public List<CombatActor> NeutralTargets { get { return Zone == null ? null : Zone.GetNeutralTargets(); } }

	public List<Actor> NeutralActors { get { return Zone == null ? null : Zone.GetNeutralActors(); } }

	public Turret ContainerTurret { get { return Zone == null ? null : Zone.ContainerTurret; } }

	public Team Team { get { return Zone == null ? null : Zone.Team; } }

	public override void BeginGameplay()
	{
		// Refill to the full pool before base gameplay starts, so an actor with positive Toughness
		// and a Zone enters play in combat.
		CurrentToughness = Toughness;
		base.BeginGameplay();
	}

	public override bool IsAbilityActivationLegal(Ability ability)
	{
		return IsInCombat && base.IsAbilityActivationLegal(ability);
	}

	public void DealDamage(CombatActor target, FloatLinearAttribute damage, Context context)
	{
		if (target == null)
		{
			return;
		}

		EventUtilities.Notify(WillDealDamage, this, target, damage);
		target.TakeDamage(this, damage, context);
		// Raised even when the target ignored the damage, for example because it was already out
		// of combat.
		EventUtilities.Notify(DidDealDamage, this, target, damage);
	}

	public void Kill(CombatActor target)
	{
		if (target == null)
		{
			return;
		}

		EventUtilities.Notify(WillKill, this, target);
		target.Die(this);
		EventUtilities.Notify(DidKill, this, target);
	}

	public void TakeDamage(CombatActor instigator, FloatLinearAttribute damage, Context context)
	{
		if (!IsInCombat || !IsDamageValid(damage))
		{
			return;
		}

		EventUtilities.Notify(WillTakeDamage, this, damage);
		TakeDamagePostSetup(instigator, damage, context);
	}

	public void Die(CombatActor instigator)
	{
		if (!IsInCombat)
		{
			return;
		}

		EventUtilities.Notify(WillDie, this);
		DiePostSetup(instigator);
	}

	private bool IsDamageValid(FloatLinearAttribute damage)
	{
		return damage.CompositeValue >= 0f;
	}

	private void TakeDamagePostSetup(CombatActor instigator, FloatLinearAttribute damage, Context context)
	{
		// Checked again because WillTakeDamage listeners run between the first check and this one.
		if (!IsDamageValid(damage) || !IsInCombat)
		{
			return;
		}

		CurrentToughness -= damage.CompositeValue;
		EventUtilities.Notify(DidTakeDamage, this, damage, context);
		PutOutOfCombatIfNeeded(instigator);
	}

	private void DiePostSetup(CombatActor instigator)
	{
		// Death sets toughness to zero outright, whatever remains, instead of subtracting an
		// amount.
		CurrentToughness = 0f;
		EventUtilities.Notify(DidDie, this);
		PutOutOfCombatIfNeeded(instigator);
	}

	private void PutOutOfCombatIfNeeded(CombatActor instigator)
	{
		if (IsInCombat)
		{
			return;
		}

		EventUtilities.Notify(PutOutOfCombat, this, instigator);
		NotifyInstigatorForDefeating(instigator);
		// Dismissal comes after the defeat events, so listeners see the actor before it is
		// dismissed.
		Dismiss();
	}

	private void NotifyInstigatorForDefeating(CombatActor instigator)
	{
		if (instigator == null)
		{
			return;
		}

		instigator.DefeatedTarget(this);
	}

	public void DefeatedTarget(CombatActor target)
	{
		// Ignores a target still in combat, so the defeat event fires only for actors that have
		// been put out of combat.
		if (target == null || target.IsInCombat)
		{
			return;
		}

		EventUtilities.Notify(DidDefeatTarget, this, target);
	}

	public void ApplyHealing(CombatActor target, FloatLinearAttribute healing)
	{
		if (target == null)
		{
			return;
		}

		target.Heal(healing);
		EventUtilities.Notify(DidApplyHealing, this, target, healing);
	}

	public void Heal(FloatLinearAttribute healing)
	{
		// Negative healing is ignored rather than treated as damage, and the setter caps the
		// result: 25 healing at 90 of 100 gives 100.
		if (!IsInCombat || healing.CompositeValue < 0f)
		{
			return;
		}

		CurrentToughness += healing.CompositeValue;
		EventUtilities.Notify(DidHeal, this, healing);
	}

	public void AddToughness(float amount)
	{
		if (amount <= 0f)
		{
			return;
		}

		// Raise the maximum first: at 100 of 100, adding 20 gives 120 of 120, whereas raising the
		// current value first would clamp it back to 100.
		Toughness += amount;
		CurrentToughness += amount;
	}

	public void RemoveToughness(float amount)
	{
		if (amount <= 0f)
		{
			return;
		}

		Toughness -= amount;
		// Re-clamp after shrinking the maximum: 80 of 100 minus 30 leaves the maximum at 70 and
		// the current value at 70.
		CurrentToughness = Mathf.Clamp(CurrentToughness, 0f, Toughness);
	}
}
