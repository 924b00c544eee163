/*
 * Pairs a turret index with modifiers that a tutorial step adds to that turret's zone when the
 * step completes; an absent list reads as a new empty one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurretBaseModifier : MonoBehaviour
{
	[SerializeField] private int          turretIndexToWhichApplyModifiers;
	[SerializeField] private List<Modifier> matchModifiers;

	public int TurretIndexToWhichApplyModifiers
	{
		get
		{
			return turretIndexToWhichApplyModifiers;
		}
	}

	public List<Modifier> MatchModifiers
	{
		get
		{
			return matchModifiers ?? (matchModifiers = new List<Modifier>());
		}
	}
}
