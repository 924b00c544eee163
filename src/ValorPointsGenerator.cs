/*
 * Assigns valor rewards. It listens to its team from Awake until OnDestroy, and when a turret's
 * gameplay ends it stores the configured reward on that turret.
 */
using UnityEngine;

public class ValorPointsGenerator : MonoBehaviour
{
	[SerializeField] Team team;
	[SerializeField] ValorPointsConfig config;

  public Team Team {
		get {
			return team;
		}
	}

	public ValorPointsConfig Config {
		get {
			return config;
		}
	}

	public void Awake ()
	{
		BeginListeningToTeamEvents();
	}

	public void OnDestroy ()
	{
		EndListeningToTeamEvents();
	}
	void BeginListeningToTeamEvents ()
	{
		if (Team == null) {
			return;
		}

		// Only the Team present at Awake is subscribed.
		Team.TurretGameplayEnded += TurretGameplayEnded;
	}

	public void TurretGameplayEnded (Team team, GameplayController gameplayController, Turret turret)
	{
		if (turret == null || team == null || gameplayController == null) {
			return;
		}

		int result = GetValorPointsReward(team, gameplayController, turret);

		// Zero or negative results, including the zero returned when no config is set, leave the
		// turret's previous Reward unchanged.
		if (result <= 0) {
			return;
		}

		turret.Reward = result;
	}

	int GetValorPointsReward (Team team, GameplayController gameplayController, Turret turret)
	{
		if (Config == null) {
			return 0;
		}

		return Config.GetReward(team, gameplayController, turret);
	}

	void EndListeningToTeamEvents ()
	{
		if (Team == null) {
			return;
		}
		
		Team.TurretGameplayEnded -= TurretGameplayEnded;
	}
}
