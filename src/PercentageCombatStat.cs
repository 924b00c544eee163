/*
 * Combat stat that multiplies another stat of the same actor by its own Amount and writes the
 * product into an attribute, keyed by this component's name. The product is written as an offset
 * or as a factor, chosen by the configured operator. Apply looks up the handler for that operator
 * in a dictionary built on first use and runs it. Both handlers use the same guards and differ
 * only in which setter they call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Percentage combat stat.
/// Applies either an offset or a factor to combat attribute depending on the combat stat copunterpart value
/// ex: apply(damage where "Attack" combat stat has value 1000) => damage.SetOffset(name, 1000 * this.Amount)
/// </summary>

public class PercentageCombatStat : CombatStat
{
	public enum Operator
	{
		Offset,
		Factor
	}

	[SerializeField]
	private string statName;
	[SerializeField]
	private Operator applyOperator;
	
	/// <summary>
	/// Maps each operator to its handler; not serialized and filled by OperatorHandlers on first
	/// access.
	/// </summary>
	private Dictionary<Operator, System.Action<Actor, FloatLinearAttribute>> operatorHandlers;

	#region Properties
	
	public string StatName { get { return statName; } }

	public Operator ApplyOperator { get { return applyOperator; } }

	private Dictionary<Operator, System.Action<Actor, FloatLinearAttribute>> OperatorHandlers
	{
		get
		{
			if (operatorHandlers == null)
			{
				operatorHandlers = new Dictionary<Operator, System.Action<Actor, FloatLinearAttribute>>();
				operatorHandlers[Operator.Offset] = HandleOffsetOperator;
				operatorHandlers[Operator.Factor] = HandleFactorOperator;
			}
			return operatorHandlers;
		}
	}

	#endregion

	#region Methods
	
	public override void Apply(Actor actor, FloatLinearAttribute attribute)
	{
		base.Apply(actor, attribute);
		HandleApply(actor, attribute);
	}
	
	private void HandleApply(Actor actor, FloatLinearAttribute attribute)
	{
		System.Action<Actor, FloatLinearAttribute> operatorHandler;
		// Only Offset and Factor are mapped; any other value, such as an int cast to the enum,
		// leaves the attribute unchanged.
		if (!OperatorHandlers.TryGetValue(ApplyOperator, out operatorHandler))
		{
			return;
		}
		operatorHandler(actor, attribute);
	}

	private void HandleOffsetOperator(Actor actor, FloatLinearAttribute attribute)
	{
		CombatStat stat;
		// Nothing is written when the attribute or Amount is null, StatName is empty, or the actor
		// has no stat of that name.
		if (attribute == null || Amount == null || string.IsNullOrEmpty(StatName) || (stat = actor.GetStat(StatName)) == null)
		{
			return;
		}
		float statValue = stat.Amount.CompositeValue;
		// Example: a stat of 1000 and an Amount of 0.2 set an offset of 200.
		attribute.SetOffset(name, statValue * Amount.CompositeValue);
	}

	private void HandleFactorOperator(Actor actor, FloatLinearAttribute attribute)
	{
		CombatStat stat;
		if (attribute == null || Amount == null || string.IsNullOrEmpty(StatName) || (stat = actor.GetStat(StatName)) == null)
		{
			return;
		}
		float statValue = stat.Amount.CompositeValue;
		// Example: a stat of 50 and an Amount of 0.02 set a factor of 1.0.
		attribute.SetFactor(name, statValue * Amount.CompositeValue);
	}
	#endregion
}
