/*
 * Component that runs a team's turrets for a match: it starts and stops their gameplay, relays
 * their events and answers target queries. Questions that involve other teams are passed to the
 * assigned GameplayController. BeginGameplay needs the controller and its
 * AbilityActivationCoordinator set first; it fills ActiveTurrets, subscribes to each turret, and
 * gives it the team and coordinator. When a turret reports it is out of combat, it is
 * unsubscribed, ended and removed from ActiveTurrets. Once none remain, TeamIsOutOfCombat is
 * raised.
 */
using UnityEngine;
using System.Collections.Generic;

public class Team : MonoBehaviour
{	
	[SerializeField]
	private List<Turret> turrets;
	/// <summary>
	/// Turrets still in combat; not serialized, and created on first access through ActiveTurrets.
	/// </summary>
	private List<Turret> activeTurrets;
	[SerializeField]
	private Transform graveyardContainerTransform;
	private GameplayController gameplayController;

	#region Events
	public event System.Action<Team, Turret, CombatActor, CombatActor> TurretActorDefeatedTarget;
	public event System.Action<Team, GameplayController, Turret> TurretGameplayEnded;
	public event System.Action<Team> TeamIsOutOfCombat;
	#endregion

	#region Properties

	public List<Turret> Turrets
	{
		get { return turrets; }
	}
	
	public List<Turret> ActiveTurrets
	{
		get { return activeTurrets ?? (activeTurrets = new List<Turret>()); }
	}
	
	public Transform GraveyardContainerTransform
	{
		get { return graveyardContainerTransform; }
	}

	public GameplayController GameplayController
	{
		get { return gameplayController; }
		set { gameplayController = value; }
	}

	#endregion
	
	#region Methods
	
	/// <summary>
	/// Matches on each turret's own Index, not on its position in the list; returns null when none
	/// matches.
	/// </summary>
	public Turret GetTurret(int turretIndex)
	{
		foreach (var turret in Turrets)
		{
			if (turret.Index == turretIndex)
			{
				return turret;
			}
		}
		return null;
	}
	
	public Turret GetEnemyTurret(Turret turret)
	{
		// Here the position in the list, not Turret.Index, is what the controller receives.
		int turretIndex = Turrets.IndexOf(turret);
		if (GameplayController == null || turretIndex < 0)
		{
			return null;
		}
		return GameplayController.GetEnemyTurret(this, turretIndex);
	}
	#endregion
	
	#region Gameplay
	
	public void BeginGameplay()
	{
		// Without a controller or coordinator nothing starts and ActiveTurrets stays empty.
		if (GameplayController == null || GameplayController.AbilityActivationCoordinator == null)
		{
			return;
		}
		foreach (var turret in Turrets)
		{
			// Null turrets are left out of the active list, as BeginTurretGameplay skips them.
			if (turret != null)
			{
				ActiveTurrets.Add(turret);
			}
			BeginTurretGameplay(turret, GameplayController.AbilityActivationCoordinator);
		}
	}
	
	private void BeginTurretGameplay(Turret turret, AbilityActivationCoordinator abilityActivationCoordinator)
	{
		if (turret == null)
		{
			return;
		}
		// Subscribes first, then sets the team and coordinator before BeginGameplay, so the turret
		// has both when it starts.
		BeginListeningToTurretEvents(turret);
		turret.Team = this;
		turret.AbilityActivationCoordinator = abilityActivationCoordinator;
		turret.BeginGameplay();
	}
	
	public void EndGameplay(GameplayController gameplayController)
	{
		if (gameplayController == null)
		{
			return;
		}
		// Every configured turret is notified and ended, including those already out of combat;
		// the event also fires for null entries, because the null check is inside
		// EndTurretGameplay.
		foreach (var turret in Turrets)
		{
			EventUtilities.Notify(TurretGameplayEnded, this, gameplayController, turret);
			EndTurretGameplay(turret);
		}
	}
	
	private void EndTurretGameplay(Turret turret)
	{
		if (turret == null)
		{
			return;
		}
		EndListeningToTurretEvents(turret);
		turret.EndGameplay();
	}
	
	private void EndListeningToTurretEvents(Turret turret)
	{
		if (turret == null)
		{
			return;
		}
		turret.ActorDefeatedTarget -= TurretActorDidDefeatTarget;
		turret.TurretIsOutOfCombat -= TurretOutOfCombat;
	}
	
	public CombatActor GetAutoTarget(Turret turret, int floorIndex)
	{
		// Uses the list position as the turret index, as GetEnemyTurret does.
		int turretIndex = Turrets.IndexOf(turret);
		if (GameplayController == null || turretIndex < 0)
		{
			return null;
		}
		return GameplayController.GetAutoTarget(this, turretIndex, floorIndex);
	}
	
	public CombatActor GetFrontLineActor(int turrentIndex, int floorIndex)
	{
		// Here the index is a list position; an index at or past the end gives null.
		if (turrentIndex >= Turrets.Count)
		{
			return null;
		}
		var turret = Turrets[turrentIndex];
		return turret.GetFrontLineActor(floorIndex);
	}

	/// <summary>
	/// Concatenates each turret's combat actors in turret order, including turrets no longer in
	/// ActiveTurrets.
	/// </summary>
	public List<CombatActor> GetAlliedTargets()
	{
		var targets = new List<CombatActor>();
		foreach (var turret in Turrets)
		{
			targets.AddRange(turret.GetCombatActors());
		}					
		return targets;
	}
	
	public List<CombatActor> GetOpposingTargets()
	{
		if (GameplayController == null)
		{
			return null;
		}
		return GameplayController.GetOpposingTargets(this);
	}

	public List<CombatActor> GetNeutralTargets()
	{
		if (GameplayController == null)
		{
			return null;
		}
		return GameplayController.GetNeutralTargets();
	}

	public List<Actor> GetNeutralActors()
	{
		if (GameplayController == null)
		{
			return null;
		}
		return GameplayController.GetNeutralActors();
	}
	
	private void BeginListeningToTurretEvents(Turret turret)
	{
		if (turret == null)
		{
			return;
		}
		turret.ActorDefeatedTarget += TurretActorDidDefeatTarget;
		turret.TurretIsOutOfCombat += TurretOutOfCombat;
	}
	
	public void TurretActorDidDefeatTarget(ICombatZone zone, CombatActor actor, CombatActor target)
	{
		Turret turret;
		// Events from zones that are not turrets, or from turrets outside this team's list, are
		// dropped.
		if (zone == null
		    || (turret = zone as Turret) == null || !Turrets.Contains(turret)
		    || actor == null
		    || target == null)
		{
			return;
		}
		EventUtilities.Notify(TurretActorDefeatedTarget, this, turret, actor, target);
	}	
	
	public void TurretOutOfCombat(Turret turret)
	{
		// Only active turrets are handled, so a second out-of-combat report for the same turret
		// does nothing.
		if (!ActiveTurrets.Contains(turret) || turret == null)
		{
			return;
		}
		EndTurretGameplay(turret);
		ActiveTurrets.Remove(turret);
		
		// Raised once, when the last active turret is removed.
		if (TeamHasNoTurretsLeft())
		{
			EventUtilities.Notify(TeamIsOutOfCombat, this);
		}
	}
	
	private bool TeamHasNoTurretsLeft()
	{
		if (ActiveTurrets.Count == 0)
		{
			return true;
		}
		return false;
	}
	#endregion
}
