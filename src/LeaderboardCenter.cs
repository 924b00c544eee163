/*
 * Singleton loaded from the prefab named by PrefabName. It collects its child leaderboard
 * controllers and re-raises each one's score updates as its own event, with that leaderboard
 * attached.
 */
using UnityEngine;
using System;

public class LeaderboardCenter : MonoBehaviour
{
	public const string PrefabName = "LeaderboardCenter";
	
	public static LeaderboardCenter defaultCenter;
	public static LeaderboardCenter DefaultCenter
	{
		get
		{
			// Reading DefaultCenter loads the center on first access, so it can instantiate the
			// prefab.
			LoadDefaultCenter();
			return defaultCenter;
		}
	}
	
	private static bool instanceCreationDisabled;
	public static void LoadDefaultCenter()
	{
		if (!DefaultCenterCreated && !instanceCreationDisabled)
		{
			defaultCenter = SingletonUtility.LoadSingleton<LeaderboardCenter>(
				PrefabName);
		}
	}
	
	public static bool DefaultCenterCreated
	{
		get
		{
			return defaultCenter != null;
		}
	}
	
	private void DisableInstanceCreationIfNeeded()
	{
		// Once the default instance is destroyed, this flag stops LoadDefaultCenter from creating
		// it again. Destroying any other instance clears the flag.
		instanceCreationDisabled = this == defaultCenter;
	}
	
	private ChildComponentList<LeaderboardController> leaderboards;
	public ChildComponentList<LeaderboardController> Leaderboards
	{
		get
		{
			if (leaderboards == null)
			{
				leaderboards = new ChildComponentList<LeaderboardController>(gameObject, true);
			}
			return leaderboards;
		}
	}
	
	public event Action<LeaderboardCenter, LeaderboardController> LeaderboardScoreUpdated;
	
	public void Awake()
	{
		BeginListeningToLeaderboardEvents();
	}

	public void OnDestroy()
	{
		DisableInstanceCreationIfNeeded();
	}

	private void BeginListeningToLeaderboardEvents()
	{
		if (Leaderboards == null)
		{
			return;
		}
		foreach (LeaderboardController leaderboard in Leaderboards)
		{
			leaderboard.ScoreUpdated += LeaderboardScoreDidUpdate;
		}
	}
	
	private void LeaderboardScoreDidUpdate(LeaderboardController leaderboard)
	{
		LeaderboardScoreUpdated.Notify(this, leaderboard);
	}
}
