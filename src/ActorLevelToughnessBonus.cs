/*
 * Level bonus that raises a combat actor's toughness by a fixed amount when applied, and adds the
 * same amount to a value when simulated.
 */
using UnityEngine;

public class ActorLevelToughnessBonus : ActorLevelBonus
{
	[SerializeField]
	private float bonus;
	
	#region Properties
	
	public float Bonus
	{
		get { return bonus; }
	}
	
	#endregion
	
	#region IApplyAttribute implementation
	
	public override void Apply(Actor actor, ActorLevelConfig levelConfig)
	{
		base.Apply(actor, levelConfig);
		HandleApply(actor, levelConfig);
	}
	
	private void HandleApply(Actor actor, ActorLevelConfig levelConfig)
	{
		CombatActor combatActor;
		// Actors that are not CombatActor instances are skipped without error, as is a null level
		// config.
		if ((combatActor = GetCombatActor(actor)) == null || levelConfig == null)
		{
			return;
		}
		// Toughness is added rather than keyed, so each call to Apply raises it again.
		combatActor.AddToughness(Bonus);
	}
	
	private CombatActor GetCombatActor(Actor actor)
	{
		return actor as CombatActor;
	}
	#endregion
	
	#region IValueSimulator implementation
	
	/// <summary>
	/// Simulate only computes a value and touches no actor, e.g. 100 with a bonus of 5 gives 105.
	/// </summary>
	public override float Simulate(float value)
	{
		return value + Bonus;
	}
	
	#endregion
}
