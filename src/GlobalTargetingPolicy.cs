/*
 * Targeting policy that gathers every actor on the enabled sides (allied, opposing, neutral) that
 * passes the trait check, seen from either a combat actor or a combat zone. Sides are added in the
 * fixed order allied, opposing, neutral, and a positive cap keeps only the first entries in that
 * order, so allies fill the cap first. With no source or no side enabled it defers to the base
 * policy, which returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalTargetingPolicy : TargetingPolicy
{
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
	/// <summary>
	/// Zero or a negative value means no cap.
	/// </summary>
	[SerializeField]
	private int maxNumberOfTargets;

	#region Properties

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

	public int MaxNumberOfTargets
	{
		get { return maxNumberOfTargets; }
	}

	#endregion
	
	#region Methods
	
	public override List<CombatActor> GetTargets(CombatActor source)
	{
		if (source == null || (!AlliedTeam && !OpposingTeam && !NeutralZones))
		{
			return base.GetTargets(source);
		}
		List<CombatActor> targets = new List<CombatActor>();
		if (AlliedTeam)
		{
			AddAlliedTargets(source, targets);
		}
		if (OpposingTeam)
		{
			AddOpposingTargets(source, targets);
		}
		if (NeutralZones)
		{
			AddNeutralTargets(source, targets);
		}
		if (MaxNumberOfTargets > 0)
		{
			// Example: cap 3 with 2 allies and 4 opponents keeps both allies and the first
			// opponent.
			targets = targets.GetRange(0, Mathf.Min(MaxNumberOfTargets, targets.Count));
		}
		return targets;
	}
	
	/// <summary>
	/// Zone variant of the same gathering; it has no self to exclude, so ExcludeSelf has no effect
	/// here.
	/// </summary>
	public override List<CombatActor> GetTargets(ICombatZone source)
	{
		if (source == null || (!AlliedTeam && !OpposingTeam && !NeutralZones))
		{
			return base.GetTargets(source);
		}
		List<CombatActor> targets = new List<CombatActor>();
		if (AlliedTeam)
		{
			AddAlliedTargets(source, targets);
		}
		if (OpposingTeam)
		{
			AddOpposingTargets(source, targets);
		}
		if (NeutralZones)
		{
			AddNeutralTargets(source, targets);
		}
		if (MaxNumberOfTargets > 0)
		{
			targets = targets.GetRange(0, Mathf.Min(MaxNumberOfTargets, targets.Count));
		}
		return targets;
	}

	private void AddAlliedTargets(CombatActor source, List<CombatActor> targets)
	{
		AddTargets(source.AlliedTargets, targets);
		// Runs right after the allies are added and before other sides; List.Remove drops only the
		// first occurrence of the source.
		if (ExcludeSelf)
		{
			targets.Remove(source);
		}
	}

	private void AddAlliedTargets(ICombatZone source, List<CombatActor> targets)
	{
		AddTargets(source.GetAlliedTargets(), targets);
	}

	private void AddTargets(List<CombatActor> sourceTargets, List<CombatActor> destinationTargets)
	{
		if (sourceTargets == null)
		{
			return;
		}
		// Actors are not de-duplicated, so an actor found in two side lists is added twice and
		// counts twice toward the cap.
		foreach (CombatActor target in sourceTargets)
		{
			if (target.HasTraits(RequiredTraits))
			{
				destinationTargets.Add(target);
			}
		}
	}

	private void AddOpposingTargets(CombatActor source, List<CombatActor> targets)
	{
		AddTargets(source.OpposingTargets, targets);
	}

	private void AddOpposingTargets(ICombatZone source, List<CombatActor> targets)
	{
		AddTargets(source.GetOpposingTargets(), targets);
	}

	private void AddNeutralTargets(CombatActor source, List<CombatActor> targets)
	{
		AddTargets(source.NeutralTargets, targets);
	}

	private void AddNeutralTargets(ICombatZone source, List<CombatActor> targets)
	{
		AddTargets(source.GetNeutralTargets(), targets);
	}
	#endregion
}
