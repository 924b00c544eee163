/*
 * Targeting policy that picks up to HowMany distinct random actors from the enabled sides. Each
 * candidate is filtered through the virtual IsTargetValid and the trait check. Candidates from the
 * allied, opposing and neutral lists are pooled, then drawn without replacement, so subclasses
 * narrow the pool by overriding IsTargetValid.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomTargetingPolicy : TargetingPolicy
{
	[SerializeField]
	private int howMany;
	[SerializeField]
	private List<Actor.Trait> requiredTraits;
	[SerializeField]
	private bool excludeSelf;
	[SerializeField]
	private bool alliedTeam;
	[SerializeField]
	private bool opposingTeam;
	[SerializeField]
	private bool neutralZones;

	#region Properties

	public int HowMany
	{
		get { return howMany; }
	}

	public List<Actor.Trait> RequiredTraits
	{
		get { return requiredTraits; }
	}

	public bool ExcludeSelf
	{
		get { return excludeSelf; }
	}

	public bool AlliedTeam
	{
		get { return alliedTeam; }
	}

	public bool OpposingTeam
	{
		get { return opposingTeam; }
	}
	
	public bool NeutralZones
	{
		get { return neutralZones; }
	}

	#endregion
	
	#region Methods
	
	public override List<CombatActor> GetTargets(CombatActor source)
	{
		// HowMany of zero defers to the base and returns null; a negative HowMany passes this
		// check, but the draw loop then picks nothing.
		if (source == null || (!AlliedTeam && !OpposingTeam && !NeutralZones) || HowMany == 0)
		{
			return base.GetTargets(source);
		}
		List<CombatActor> allTargets = new List<CombatActor>();
		if (AlliedTeam)
		{
			AddAlliedTargets(source, allTargets);
		}
		if (OpposingTeam)
		{
			AddOpposingTargets(source, allTargets);
		}
		if (NeutralZones)
		{
			AddNeutralTargets(source, allTargets);
		}
		// An empty pool returns null, not an empty list.
		if (allTargets.Count <= 0)
		{
			return null;
		}
		List<CombatActor> targets = new List<CombatActor>();
		// Example: HowMany 3 with a pool of 2 stops after 2 draws.
		for (int i = 0; i < howMany && allTargets.Count > 0; ++i)
		{
			// The int overload of Random.Range excludes its upper bound, so r is always a valid
			// index.
			int r = Random.Range(0, allTargets.Count);
			targets.Add(allTargets[r]);
			// Removing the drawn entry keeps the picks distinct, but Remove drops only the first
			// equal entry, so an actor pooled twice can be drawn twice.
			allTargets.Remove(allTargets[r]);
		}
		return targets;
	}
	
	private void AddAlliedTargets(CombatActor source, List<CombatActor> targets)
	{
		AddTargets(source.AlliedTargets, targets);
		if (ExcludeSelf)
		{
			targets.Remove(source);
		}
	}
	
	private void AddOpposingTargets(CombatActor source, List<CombatActor> targets)
	{
		AddTargets(source.OpposingTargets, targets);
	}
	
	private void AddNeutralTargets(CombatActor source, List<CombatActor> targets)
	{
		AddTargets(source.NeutralTargets, targets);
	}
	
	private void AddTargets(List<CombatActor> sourceTargets, List<CombatActor> destinationTargets)
	{
		if (sourceTargets == null)
		{
			return;
		}
		foreach (CombatActor target in sourceTargets)
		{
			if (IsTargetValid(target)
			    && target.HasTraits(RequiredTraits))
			{
				destinationTargets.Add(target);
			}
		}
	}

	/// <summary>
	/// Override point for subclasses; the base rejects only null.
	/// </summary>
	public virtual bool IsTargetValid(CombatActor target)
	{
		return target != null;
	}
	#endregion
}
