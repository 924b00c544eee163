/*
 * Holds one leaderboard's score and its Google Play identifier. Every assignment to Score raises
 * ScoreUpdated, even when the value is unchanged.
 */
using UnityEngine;
using System;

public class LeaderboardController : MonoBehaviour
{
	[SerializeField] private string googlePlayIdentifier;
	public string GooglePlayIdentifier
	{
		get
		{
			return googlePlayIdentifier;
		}
	}
	
	private long score;
	public long Score
	{
		get
		{
			return score;
		}
		set
		{
			score = value;
			ScoreUpdated.Notify(this);
		}
	}
	public event Action<LeaderboardController> ScoreUpdated;
}
