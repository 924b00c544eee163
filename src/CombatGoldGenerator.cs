/*
 * Pays gold to a team's turrets when their actors defeat targets. It subscribes to the serialized
 * Team's TurretActorDefeatedTarget event in Awake and unsubscribes in OnDestroy. It asks the
 * config for the reward with the defeating actor as recipient and adds only positive rewards to
 * the turret's Gold.
 */
using UnityEngine;

/// <summary>
/// Subclass of <see cref="MonoBehaviour"/> that generates gold rewards from combat.
/// </summary>
public class CombatGoldGenerator : MonoBehaviour
{
	[SerializeField] private Team team;

    [SerializeField] private CombatGoldConfig config;

	public Team Team { get { return team; } }

	public CombatGoldConfig Config { get { return config; } }

	public void Awake()
	{
		BeginListeningToTeamEvents();
	}

	public void OnDestroy()
	{
		EndListeningToTeamEvents();
	}

	private void BeginListeningToTeamEvents()
	{
		if (Team == null)
		{
			return;
		}

		Team.TurretActorDefeatedTarget += TeamTurretActorDefeatedTarget;
	}

	public void TeamTurretActorDefeatedTarget(Team team, Turret turret, CombatActor actor, CombatActor target)
	{
		int goldReward;
		// A zero or negative reward, or a missing turret or config, leaves Gold unchanged.
		if (turret == null || (goldReward = GetGoldReward(team, turret, actor, target)) <= 0)
		{
			return;
		}

		turret.Gold += goldReward;
	}

	private int GetGoldReward(Team team, Turret turret, CombatActor actor, CombatActor target)
	{
		if (Config == null)
		{
			return 0;
		}

		return Config.GetReward(actor, target);
	}

	private void EndListeningToTeamEvents()
	{
		if (Team == null)
		{
			return;
		}

		Team.TurretActorDefeatedTarget -= TeamTurretActorDefeatedTarget;
	}
}
