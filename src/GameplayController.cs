/*
 * Runs a match from setup to scoring. Start publishes a loaded notification, numbers every turret,
 * then raises ReadyForBuilding; a BuilderCoordinator answers by calling BuildBattlefield, and this
 * controller relays the coordinator's progress, zone-change and finished events as battlefield
 * events. When the battlefield is built it starts the teams, neutral zones and match timer, then
 * waits for teams to report being out of combat. Once no more than one active team remains it ends
 * the match and plays victory or defeat music. Unless rewards are disabled, it then grants the
 * local player's reward and records statistics.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// The controller of gameplay between multiple combat teams. Gameplay
// includes building, battling, and scoring.
public class GameplayController : MonoBehaviour
{
   /// <summary>
   /// Name carried by the notification published in Start, for listeners on the shared notification
   /// center.
   /// </summary>
   public const string LoadedNotificationName = "GameplayControllerLoaded";

   #region Notification Events
   public event Action<GameplayController> BattlefieldChanged;
   public event Action<GameplayController> BattlefieldProgressed;
   public event Action<GameplayController> BattlefieldBuilt;
   public event Action<GameplayController> MatchWillStart;
   public event Action<GameplayController> MatchIsStarted;
   public event Action<GameplayController, Turret> MatchWillEnd;
   public event Action<GameplayController, Turret> MatchIsEnded;
   public event Action<GameplayController> ReadyForBuilding;
   public event Action<GameplayController> BeginBattlefieldBuilding;
   #endregion

   #region Properties
   [SerializeField]
   private List<Team> teams;
   public List<Team> Teams
   {
      get { return teams; }
      set { teams = value; }
   }

   /// <summary>
   /// Teams still in the match: filled in SetupTeams and shrunk in TeamOutOfCombat. The getter
   /// creates the list on first use, so it is never null.
   /// </summary>
   private List<Team> activeTeams;
   public List<Team> ActiveTeams
   {
      get { return activeTeams ?? (activeTeams = new List<Team>()); }
   }

   /// <summary>
   /// Set only by BuildBattlefield; the coordinator event handlers compare senders against it.
   /// </summary>
   private BuilderCoordinator builderCoordinator;
   public BuilderCoordinator BuilderCoordinator
   {
      get { return builderCoordinator; }
   }

   [SerializeField]
   private List<NeutralZone> neutralZones;
   public List<NeutralZone> NeutralZones
   {
      get { return neutralZones; }
      set { neutralZones = value; }
   }

   [SerializeField]
   private AbilityActivationCoordinator abilityActivationCoordinator;
   public AbilityActivationCoordinator AbilityActivationCoordinator
   {
      get { return abilityActivationCoordinator; }
   }

   /// <summary>
   /// The local player's team index and turret index feed GetLocalPlayerTurret, which bounds-checks
   /// both.
   /// </summary>
   [SerializeField]
   private int localPlayerTeamIndex;
   public int LocalPlayerTeamIndex
   {
      get { return localPlayerTeamIndex; }
      set { localPlayerTeamIndex = value; }
   }

   [SerializeField]
   private int localPlayerTurretIndex;
   public int LocalPlayerTurretIndex
   {
      get { return localPlayerTurretIndex; }
      set { localPlayerTurretIndex = value; }
   }

   [SerializeField]
   private MatchDurationTimer matchDurationTimer;
   public MatchDurationTimer MatchDurationTimer
   {
      get { return matchDurationTimer; }
   }

   public bool BuildingInteractionDisabled
   {
      get;
      set;
   }

   public bool GameplayDisabled
   {
      get;
      set;
   }

   public bool RewardDisabled
   {
      get;
      set;
   }
   #endregion

   #region Initialization
   /// <summary>
   /// Unity runs Awake before Start for objects loaded with the scene, so a coordinator that
   /// subscribed in its Awake is already listening when Setup raises ReadyForBuilding.
   /// </summary>
   public void Start()
   {
      PublishLoadedNotification();

      Setup();
   }

   private void PublishLoadedNotification()
   {
      NotificationCenter.DefaultCenter.PublishNotification(new GameplayNotification(this, LoadedNotificationName));
   }

   public void Setup()
   {
      SetupTeams();

      EventUtilities.Notify(ReadyForBuilding, this);
   }

   private void SetupTeams()
   {
      // With no teams, nothing is numbered and ActiveTeams stays empty; Setup still raises
      // ReadyForBuilding.
      if (Teams == null)
      {
         return;
      }
      
      foreach (Team team in Teams)
      {
         // Every entry, even a null one, joins ActiveTeams; SetupTeam then skips null teams.
         ActiveTeams.Add(team);

         int teamIndex = Teams.IndexOf(team);
         SetupTeam(team, teamIndex);
      }
   }

   private void SetupTeam(Team team, int teamIndex)
   {
      if (team == null)
      {
         return;
      }

      foreach (Turret turret in team.Turrets)
      {
         // Interleaves turrets across teams so their numbers are unique, computed as turret
         // position × team count + team index: with two teams, team 0 gets 0, 2, 4 and team 1 gets
         // 1, 3, 5. GetTurret later looks turrets up by this number.
         int uniqueIndex = (team.Turrets.IndexOf(turret) * Teams.Count) + teamIndex;
         SetupTurret(turret, uniqueIndex);
      }
   }

   private void SetupTurret(Turret turret, int turretIndex)
   {
      if (turret == null)
      {
         return;
      }

      turret.Index = turretIndex;
   }

   public Turret GetTurret(int turretIndex)
   {
      foreach (Team team in Teams)
      {
         Turret turret = team.GetTurret(turretIndex);
         if (turret != null)
         {
            return turret;
         }
      }

      return null;
   }
   #endregion

   #region Gameplay
   /// <summary>
   /// Called by the coordinator in response to ReadyForBuilding. It stores the coordinator,
   /// announces the start, subscribes, then builds, so the subscription is in place before any
   /// event that Build raises.
   /// </summary>
   public void BuildBattlefield(BuilderCoordinator coordinator)
   {
      if (coordinator == null)
      {
         return;
      }

      builderCoordinator = coordinator;

      EventUtilities.Notify(BeginBattlefieldBuilding, this);

      BeginListeningToBuilderCoordinatorEvents();
      BuilderCoordinator.Build();
   }

   private void BeginListeningToBuilderCoordinatorEvents()
   {
      if (BuilderCoordinator == null)
      {
         return;
      }

      BuilderCoordinator.BuildingZoneChanged += BuilderCoordinatorBuildingZoneChanged;
      BuilderCoordinator.BuildingProgressed += BuilderBuildingProgressed;
      BuilderCoordinator.BuildingFinished += BuilderCoordinatorBuildingFinished;
   }

   public void BuilderBuildingProgressed(BuilderCoordinator coordinator)
   {
      if (!IsCoordinatorValid(coordinator))
      {
         return;
      }

      EventUtilities.Notify(BattlefieldProgressed, this);
   }

   public void BuilderCoordinatorBuildingZoneChanged(BuilderCoordinator coordinator)
   {
      if (!IsCoordinatorValid(coordinator))
      {
         return;
      }

      EventUtilities.Notify(BattlefieldChanged, this);
   }

   /// <summary>
   /// Compares against the stored coordinator with Equals, so events from any other coordinator are
   /// ignored.
   /// </summary>
   private bool IsCoordinatorValid(BuilderCoordinator coordinator)
   {
      return coordinator != null && coordinator.Equals(BuilderCoordinator);
   }

   public void BuilderCoordinatorBuildingFinished(BuilderCoordinator coordinator)
   {
      if (!IsCoordinatorValid(coordinator))
      {
         return;
      }

      // Unsubscribes before announcing, so further events from the coordinator no longer reach
      // this controller once the battlefield is built.
      EndListeningToBuilderCoordinatorEvents();

      EventUtilities.Notify(BattlefieldBuilt, this);

      // Gameplay starts directly after BattlefieldBuilt; GameplayDisabled stops it at this point,
      // while building still completes.
      BeginBattlefieldGameplay();
   }

   private void EndListeningToBuilderCoordinatorEvents()
   {
      if (BuilderCoordinator == null)
      {
         return;
      }

      BuilderCoordinator.BuildingZoneChanged -= BuilderCoordinatorBuildingZoneChanged;
      BuilderCoordinator.BuildingProgressed -= BuilderBuildingProgressed;
      BuilderCoordinator.BuildingFinished -= BuilderCoordinatorBuildingFinished;
   }

   private void BeginBattlefieldGameplay()
   {
      if (GameplayDisabled)
      {
         return;
      }

      EventUtilities.Notify(MatchWillStart, this);
      
      // Each team receives this controller before BeginGameplay, and only after that is its
      // out-of-combat event subscribed.
      foreach (Team team in Teams)
      {
         team.GameplayController = this;
         team.BeginGameplay();
         team.TeamIsOutOfCombat += TeamOutOfCombat;
      }

      foreach (NeutralZone neutralZone in NeutralZones)
      {
         neutralZone.AbilityActivationCoordinator = AbilityActivationCoordinator;
         neutralZone.BeginGameplay();
      }

      MatchDurationTimer.StartTimer();

      EventUtilities.Notify(MatchIsStarted, this);
   }

   /// <summary>
   /// The timer is paused and teams and zones are ended before the outcome is computed and
   /// announced, and MatchIsEnded is raised only after rewards and statistics.
   /// </summary>
   private void EndBattlefieldGameplay()
   {
      MatchDurationTimer.PauseTimer();

      LeaveBattlefieldGameplay();

      Turret localPlayerTurret = GetLocalPlayerTurret();

      EventUtilities.Notify(MatchWillEnd, this, localPlayerTurret);

      // A win means the local turret exists and has more than its base blocks left; a missing
      // turret counts as a loss.
      bool playerWon = localPlayerTurret != null && !localPlayerTurret.HasOnlyBaseBlocks;
      HandleFinalMusic(playerWon);

      if (!RewardDisabled)
      {
         AssignValorPointsToLocalPlayer(localPlayerTurret);
         UpdateMatchStatistics(playerWon);
      }

      EventUtilities.Notify(MatchIsEnded, this, localPlayerTurret);
   }

   /// <summary>
   /// Public, so a match can be left without scoring. It removes every team's out-of-combat
   /// subscription and ends gameplay in all teams and neutral zones.
   /// </summary>
   public void LeaveBattlefieldGameplay()
   {
      foreach (Team team in Teams)
      {
         team.TeamIsOutOfCombat -= TeamOutOfCombat;
         team.EndGameplay(this);
      }

      foreach (NeutralZone neutralZone in NeutralZones)
      {
         neutralZone.EndGameplay();
      }
   }

   private void AssignValorPointsToLocalPlayer(Turret turret)
   {
      // No points are given for a missing turret, a zero reward, or when the current story mission
      // is already completed.
      if (turret == null || turret.Reward == 0)
      {
         return;
      }

      if (StoryMissionsController.SharedController.IsCurrentStoryMissionCompleted())
      {
         return;
      }

      ArchiveController.SharedController.ValorPoints += turret.Reward;
   }

   private void HandleFinalMusic(bool playerWon)
   {
      // Stops whatever is playing on the shared music source before starting the victory or defeat
      // track.
      MusicController.SharedController.MusicSource.Stop();

      if (playerWon)
      {
         MusicController.SharedController.PlayBattleVictoryMusic();
      }
      else
      {
         MusicController.SharedController.PlayBattleDefeatMusic();
      }
   }

   private void UpdateMatchStatistics(bool playerWon)
   {
      MatchConfig.MatchCategory currentMatchCategory = MatchController.SharedController.MatchConfig.Category;
      // Matches with no category or in the tutorial are left out of the player's statistics.
      if (currentMatchCategory == MatchConfig.MatchCategory.None ||
         currentMatchCategory == MatchConfig.MatchCategory.Tutorial)
      {
         return;
      }

      PlayerAccount localPlayerAccount = PlayerAccountController.SharedController.Account;
      localPlayerAccount.IncreaseMatchesStatistic(currentMatchCategory, playerWon);
   }

   public Turret GetLocalPlayerTurret()
   {
      // The checks are ordered so each index is validated before it is used; any failure returns
      // null.
      if (LocalPlayerTeamIndex < 0 ||
         LocalPlayerTeamIndex >= Teams.Count ||
         Teams[LocalPlayerTeamIndex] == null ||
         LocalPlayerTurretIndex < 0 ||
         LocalPlayerTurretIndex >= Teams[LocalPlayerTeamIndex].Turrets.Count ||
         Teams[LocalPlayerTeamIndex].Turrets[LocalPlayerTurretIndex] == null)
      {
         return null;
      }

      return Teams[LocalPlayerTeamIndex].Turrets[LocalPlayerTurretIndex];
   }
   #endregion

   #region Team Handlers
   private void TeamOutOfCombat(Team team)
   {
      // Ignores teams already removed, so a repeated signal from the same team has no effect.
      if (!ActiveTeams.Contains(team) || team == null)
      {
         return;
      }

      EndTeamGameplay(team);

      ActiveTeams.Remove(team);
      // With two teams, the first team out leaves one active team and ends the match.
      if (GameplayHasOnlyOneTeam())
      {
         EndBattlefieldGameplay();
      }
   }

   private void EndTeamGameplay(Team team)
   {
      if (team == null)
      {
         return;
      }

      EndListeningToTeamEvents(team);
   }

   private void EndListeningToTeamEvents(Team team)
   {
      if (team == null)
      {
         return;
      }

      team.TeamIsOutOfCombat -= TeamOutOfCombat;
   }
   #endregion

   #region Gameplay Queries
   private bool GameplayHasOnlyOneTeam()
   {
      // Also true for zero teams, so the match ends even if every team drops out.
      if (ActiveTeams.Count <= 1)
      {
         return true;
      }

      return false;
   }

   public CombatActor GetAutoTarget(Team team, int turretIndex, int floorIndex)
   {
      Team opposingTeam = GetOpposingTeam(team);
      if (opposingTeam == null)
      {
         return null;
      }

      return opposingTeam.GetFrontLineActor(turretIndex, floorIndex);
   }

   /// <summary>
   /// Pairs each team with the next one in list order, wrapping around: with three teams 0→1, 1→2,
   /// 2→0; with two, they face each other. A team not in Teams gives null.
   /// </summary>
   public Team GetOpposingTeam(Team team)
   {
      int originalTeamIndex = Teams.IndexOf(team);

      if (originalTeamIndex < 0)
      {
         return null;
      }

      int opposingTeamIndex = (originalTeamIndex + 1) % Teams.Count;
      Team opposingTeam = Teams[opposingTeamIndex];

      return opposingTeam;
   }

   public List<CombatActor> GetOpposingTargets(Team team)
   {
      Team opposingTeam = GetOpposingTeam(team);
      if (opposingTeam == null)
      {
         return null;
      }

      return opposingTeam.GetAlliedTargets();
   }

   public List<CombatActor> GetNeutralTargets()
   {
      List<CombatActor> neutralTargets = new List<CombatActor>();

      foreach (NeutralZone neutralZone in NeutralZones)
      {
         neutralTargets.AddRange(neutralZone.GetNeutralTargets());
      }

      return neutralTargets;
   }

   public List<Actor> GetNeutralActors()
   {
      List<Actor> neutralActors = new List<Actor>();

      foreach (NeutralZone neutralZone in NeutralZones)
      {
         neutralActors.AddRange(neutralZone.GetNeutralActors());
      }

      return neutralActors;
   }

   public Turret GetEnemyTurret(Turret turret)
   {
      if (turret == null || turret.Team == null)
      {
         return null;
      }

      return GetEnemyTurret(turret.Team, turret.Team.Turrets.IndexOf(turret));
   }

   /// <summary>
   /// Returns the opposing team's turret at the same position, or null when that team has too few
   /// turrets.
   /// </summary>
   public Turret GetEnemyTurret(Team team, int turretIndex)
   {
      Team opposingTeam = GetOpposingTeam(team);
      if (opposingTeam == null || opposingTeam.Turrets.Count <= turretIndex)
      {
         return null;
      }

      return opposingTeam.Turrets[turretIndex];
   }
   #endregion
}

// A notification that provides context about the gameplay controller.
public class GameplayNotification : Notification
{
   /// <summary>
   /// Keeps the controller as a typed property, besides passing it to the base notification as its
   /// first argument.
   /// </summary>
   public GameplayNotification(GameplayController controller, string name) : base(controller, name)
   {
      Controller = controller;
   }

   public GameplayController Controller
   {
      get;
      set;
   }
}
