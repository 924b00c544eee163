/*
 * Keeps the score equal to the account's won-match count for one match category. The score is set
 * in Awake and refreshed whenever the account's match statistics change.
 */
using UnityEngine;

public class WonMatchesLeaderboardController : LeaderboardController
{
	[SerializeField] private MatchConfig.MatchCategory category;
	public MatchConfig.MatchCategory Category
	{
		get
		{
			return category;
		}
	}

	private void Awake()
	{
		CalculateScore();
		PlayerAccountController.SharedController.Account.MatchesStatisticsChanged +=
			UpdateScore;
	}

	private void OnDestroy()
	{
		// The subscription made in Awake is removed here, but only while the shared controller
		// still exists.
		if (PlayerAccountController.IsSharedControllerCreated)
		{
			PlayerAccountController.SharedController.Account.MatchesStatisticsChanged -=
				UpdateScore;
		}
	}

	private void CalculateScore()
	{
		UpdateScore(PlayerAccountController.SharedController.Account);
	}

	private void UpdateScore(PlayerAccount account)
	{
		if (account == null)
		{
			return;
		}
		Score = account.WonMatches[Category];
	}
}
