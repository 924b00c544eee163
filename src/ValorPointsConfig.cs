/*
 * Computes a turret's valor reward as a per-minute amount plus outcome bonuses for the turret and
 * its team.
 */
using UnityEngine;

public class ValorPointsConfig : MonoBehaviour
{
	[SerializeField] int teamWonReward;
	[SerializeField] int teamLostReward;

	[SerializeField] int turretWonReward;
	[SerializeField] int turretLostReward;

	[SerializeField] float rewardPerMinute;

	public int TeamWonReward {
		get {
			return teamWonReward;
		}
	}

	public int TeamLostReward {
		get {
			return teamLostReward;
		}
	}

	public int TurretWonReward {
		get {
			return turretWonReward;
		}
	}

	public int TurretLostReward {
		get {
			return turretLostReward;
		}
	}

	public float RewardPerMinute {
		get {
			return rewardPerMinute;
		}
	}

	public int GetReward (Team team, GameplayController gameplayController, Turret turret)
	{
		if (turret == null) {
			return 0;
		}

		int resultRewardValue = GetResultRewardValue(team, turret);

		float minutesElapsed = gameplayController.MatchDurationTimer.TimeElapsed / 60f;
		// The value is floored: 100 seconds at a rate of 3 gives 1.67 × 3, which becomes 5.
		int minuteRewardValue = Mathf.FloorToInt(minutesElapsed * rewardPerMinute);

		// For example, 5 from time plus a turret bonus of 10 and a team bonus of 20 gives 35.
		int result = minuteRewardValue + resultRewardValue;
		return result;
	}

	int GetResultRewardValue (Team team, Turret turret)
	{
		int turretReward = GetTurretReward(turret);
		int teamReward = GetTeamReward(team);
		return turretReward + teamReward;
	}

	int GetTurretReward (Turret turret)
	{
		// A turret with any non-base block counts as having won.
		if (!turret.HasOnlyBaseBlocks) {
			return TurretWonReward;
		}
		else {
			return TurretLostReward;
		}
	}

	int GetTeamReward (Team team)
	{
		// A team with no active turrets left counts as having lost.
		if (team.ActiveTurrets.Count == 0) {
			return TeamLostReward;
		}
		else {
			return TeamWonReward;
		}
	}
}
