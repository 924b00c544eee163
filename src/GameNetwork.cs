/*
 * Provides a lazily loaded singleton front for an online game service whose virtual hooks do
 * nothing or report success at once, so a subclass supplies the real platform calls and reports
 * results through the public Notify methods. On Awake it subscribes to the default achievement and
 * leaderboard centers and forwards each progress, completion and score change to the matching Sync
 * hook. When the local player authenticates, it pushes every achievement progress, every completed
 * achievement and every leaderboard score. It also caches known players by identifier and keeps a
 * list of available matches, raising an event whenever a match is added or removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameNetwork : MonoBehaviour
{
    public const string PrefabName = "GameNetwork";
    /// <summary>
    /// Assigned on the first Instance read while creation is allowed.
    /// </summary>
    private static GameNetwork instance;
    private static bool instanceCreationDisabled;
    private GameNetworkPlayer localPlayer;
    private Dictionary<string, GameNetworkPlayer> knownPlayers;
    private List<GameNetworkMatch> availableMatches;
    public event Action<GameNetwork> Initialized;

    public event Action<GameNetwork, string> ErrorRaised;

    public event Action<GameNetwork> LocalPlayerAuthenticated;

    public event Action<GameNetwork> PlayersInfoRefreshed;

    public event Action<GameNetwork> AvailableMatchesLoaded;
    public event Action<GameNetwork, GameNetworkMatch> AvailableMatchAdded;

    public event Action<GameNetwork, GameNetworkMatch> AvailableMatchRemoved;

    public event Action<GameNetwork, GameNetworkMatch> MatchInfoRefreshed;

    public event Action<GameNetwork, GameNetworkMatch> NewMatchProcessing;

    public event Action<GameNetwork, GameNetworkMatch> NewMatchFound;
    #region Singleton
    public static GameNetwork Instance
    {
        get
        {
            if (!IsInstanceCreated && !instanceCreationDisabled)
            {
                instance = SingletonUtility.LoadSingleton<GameNetwork>(PrefabName);
            }
            return instance;
        }
    }

    public static bool IsInstanceCreated
    {
        get { return instance != null; }
    }

    private void DisableInstanceCreationIfNeeded()
    {
        // Destroying the singleton blocks later Instance reads from loading a replacement;
        // destroying any other instance re-enables loading.
        instanceCreationDisabled = (this == instance);
    }
    #endregion
    #region Unity Methods
    public void Awake()
    {
        // Reading each center's DefaultCenter loads that center if it has not been created yet and
        // loading is allowed.
        BeginListeningToAchievementCenterEvents();
        BeginListeningToLeaderboardEvents();
    }

    public void OnDestroy()
    {
        // Unsubscribing checks DefaultCenterCreated first, so tearing down the network never loads
        // a center just to detach from it.
        EndListeningToAchievementCenterEvents();
        EndListeningToLeaderboardEvents();
        DisableInstanceCreationIfNeeded();
    }
    #endregion
    #region Properties

    public GameNetworkPlayer LocalPlayer
    {
        get
        {
            // The base LoadLocalPlayer returns null, which is not cached, so every read retries
            // until an override returns a player; that player is then kept and registered in
            // KnownPlayers.
            if (localPlayer == null)
            {
                localPlayer = LoadAndAddLocalPlayer();
            }
            return localPlayer;
        }
    }

    private GameNetworkPlayer LoadAndAddLocalPlayer()
    {
        GameNetworkPlayer player = LoadLocalPlayer();
        if (player != null)
        {
            // The player's Identifier must be non-null, as a Dictionary indexer throws on a null
            // key; an existing entry with the same identifier is replaced.
            KnownPlayers[player.Identifier] = player;
        }
        return player;
    }

    /// <summary>
    /// Override hook returning the authenticated local player, or null while there is none.
    /// </summary>
    public virtual GameNetworkPlayer LoadLocalPlayer()
    {
       return null; 
    }

    public Dictionary<string, GameNetworkPlayer> KnownPlayers
    {
        get
        {
            if (knownPlayers == null)
            {
                knownPlayers = new Dictionary<string, GameNetworkPlayer>();
            }
            return knownPlayers;
        }
    }

    public List<GameNetworkMatch> AvailableMatches
    {
        get
        {
            if (availableMatches == null)
            {
                availableMatches = new List<GameNetworkMatch>();
            }
            return availableMatches;
        }
    }

    public GameNetworkMatch NewMatch { get; set; }

    #endregion
    #region Manual Triggers
    /// <summary>
    /// The base version reports initialization at once; NotifyInitialized is public so an override
    /// can report it when its own work finishes.
    /// </summary>
    public virtual void Initialize()
    {
        Debug.Log(name + ".Initialize()");
        NotifyInitialized();
    }

    public void NotifyInitialized()
    {
        Debug.Log(name + ".NotifyInitialized()");
        EventUtilities.Notify(Initialized, this);
    }

    public virtual void AuthenticateLocalPlayer()
    {
        Debug.Log(name + ".AuthenticateLocalPlayer()");
        NotifyLocalPlayerAuthenticated();
    }

    public void NotifyLocalPlayerAuthenticated()
    {
        Debug.Log(name + ".NotifyLocalPlayerAuthenticated()");
        // The three syncs run before LocalPlayerAuthenticated is raised, so listeners of that
        // event run after every achievement and score has gone through the Sync hooks.
        SyncAchievementProgresses();
        SyncAchievementCompletions();
        SyncLeaderboardScores();
        EventUtilities.Notify(LocalPlayerAuthenticated, this);
    }
    #endregion
    #region Matchmaking
    public virtual void LoadAvailableMatches()
    {
        Debug.Log(name + ".LoadAvailableMatches()");
        NotifyAvailableMatchesLoaded();
    }

    public void NotifyAvailableMatchesLoaded()
    {
        Debug.Log(name + ".NotifyAvailableMatchesLoaded()");
        // Listeners hear AvailableMatchesLoaded before RefreshPlayersInfo runs, which does nothing
        // unless overridden.
        EventUtilities.Notify(AvailableMatchesLoaded, this);
        RefreshPlayersInfo();
    }

    public void NotifyErrorRaised(string error)
    {
        // Null or empty messages are dropped without raising ErrorRaised.
        if (string.IsNullOrEmpty(error))
        {
            return;
        }
        EventUtilities.Notify(ErrorRaised, this, error);
    }
    #endregion
    #region Local Player
    public bool IsLocalPlayerAuthenticated
    {
        // Reads LocalPlayer, so this check may itself call LoadLocalPlayer; with the base hooks it
        // is always false.
        get { return LocalPlayer != null; }
    }

    public bool IsLocalPlayer(GameNetworkPlayer player)
    {
        // Players are matched by Identifier rather than by reference; the result is false whenever
        // either player is missing or the local identifier is empty.
        return player != null && LocalPlayer != null && !string.IsNullOrEmpty(LocalPlayer.Identifier) &&
               LocalPlayer.Identifier.Equals(player.Identifier);
    }
    #endregion
    #region Players
    public GameNetworkPlayer GetPlayer(string identifier)
    {
        if (string.IsNullOrEmpty(identifier))
        {
            return null;
        }
        GameNetworkPlayer player;
        // A miss calls LoadPlayer; a null result is not cached, so the next call for that
        // identifier tries LoadPlayer again.
        if (!KnownPlayers.TryGetValue(identifier, out player))
        {
            player = LoadPlayer(identifier);
            if (player != null)
            {
                KnownPlayers[identifier] = player;
            }
        }
        return player;
    }

    public virtual GameNetworkPlayer LoadPlayer(string identifier)
    {
        return null;
    }

    public virtual void RefreshPlayersInfo()
    {
    }

    public void NotifyPlayersInfoRefreshed()
    {
        EventUtilities.Notify(PlayersInfoRefreshed, this);
    }
    #endregion
    #region Available Matches
    public GameNetworkMatch GetMatch(string identifier)
    {
        if (string.IsNullOrEmpty(identifier))
        {
            return null;
        }
        // Searches the list linearly by MatchIdentifier, skipping null entries; only a miss
        // reaches LoadMatch.
        foreach (var match in AvailableMatches)
        {
            if (match != null && identifier.Equals(match.MatchIdentifier))
            {
                return match;
            }
        }
        // The loaded match is added and announced only when LoadMatch returns one.
        GameNetworkMatch loadedMatch = LoadMatch(identifier);
        if (loadedMatch != null)
        {
            AvailableMatches.Add(loadedMatch);
            NotifyAvailableMatchAdded(loadedMatch);
        }
        return loadedMatch;
    }

    private void NotifyAvailableMatchAdded(GameNetworkMatch match)
    {
        Debug.Log(name + ".NotifyAvailableMatchAdded()");
        // Every added match triggers RefreshPlayersInfo after the AvailableMatchAdded event has
        // been raised.
        EventUtilities.Notify(AvailableMatchAdded, this, match);
        RefreshPlayersInfo();
    }

    public virtual GameNetworkMatch LoadMatch(string identifier)
    {
        return null;
    }
    #endregion
    #region Matchmaking
    /// <summary>
    /// The base version does nothing; NewMatchProcessing and NewMatchFound fire only when other
    /// code sets NewMatch and calls NotifyNewMatchProcessing or NotifyNewMatchFound.
    /// </summary>
    public virtual void FindNewMatch()
    {
        
    }

    public void NotifyNewMatchProcessing()
    {
        if (NewMatch == null)
        {
            Debug.Log(name + ".NotifyNewMatchProcessing() - new match is null");
            return;
        }
        Debug.Log(name + ".NotifyNewMatchProcessing() - new match = " + NewMatch.MatchIdentifier);
        // The match is added, raising AvailableMatchAdded if its identifier is new, before
        // NewMatchProcessing fires, so listeners of that event find a match with its identifier in
        // AvailableMatches.
        AddAvailableMatch(NewMatch);
        EventUtilities.Notify(NewMatchProcessing, this, NewMatch);
    }

    public void NotifyNewMatchFound()
    {
        if (NewMatch == null)
        {
            Debug.Log(name + ".NotifyNewMatchFound() - new match is null");
            return;
        }
        Debug.Log(name + ".NotifyNewMatchFound() - new match = " + NewMatch.MatchIdentifier);
        // Unlike NotifyNewMatchProcessing, this does not add NewMatch to AvailableMatches.
        EventUtilities.Notify(NewMatchFound, this, NewMatch);
    }
    #endregion
    #region Available Matches
    public void AddAvailableMatch(GameNetworkMatch match)
    {
        // Duplicates are detected by MatchIdentifier; a match with a null or empty identifier is
        // never reported as contained, so every such match is added.
        if (match == null || ContainsMatch(match))
        {
            return;
        }
        AvailableMatches.Add(match);
        NotifyAvailableMatchAdded(match);
    }

    public bool ContainsMatch(GameNetworkMatch match)
    {
        if (match == null || string.IsNullOrEmpty(match.MatchIdentifier))
        {
            return false;
        }
        foreach (var m in AvailableMatches)
        {
            if (m != null && match.MatchIdentifier.Equals(m.MatchIdentifier))
            {
                return true;
            }
        }
        return false;
    }

    public void RemoveAvailableMatch(GameNetworkMatch match)
    {
        if (match == null || !ContainsMatch(match))
        {
            return;
        }
        // ContainsMatch compares identifiers, while List.Remove removes the first element that
        // Equals the given object.
        AvailableMatches.Remove(match);
        NotifyAvailableMatchRemoved(match);
    }

    private void NotifyAvailableMatchRemoved(GameNetworkMatch match)
    {
        if (match == null)
        {
            return;
        }
        Debug.Log(name + ".NotifyAvailableMatchRemoved()");
        EventUtilities.Notify(AvailableMatchRemoved, this, match);
    }
    #endregion
    #region Matches
    public void NotifyMatchInfoRefreshed(GameNetworkMatch match)
    {
        if (match == null)
        {
            return;
        }
        Debug.Log(name + ".NotifyMatchInfoRefreshed()");
        EventUtilities.Notify(MatchInfoRefreshed, this, match);
    }
    #endregion
    #region Achievements
    private void BeginListeningToAchievementCenterEvents()
    {
        var center = AchievementCenter.DefaultCenter;
        // These handlers forward changes to the Sync hooks for as long as the network lives;
        // OnDestroy detaches them.
        center.AchievementProgressUpdated += AchievementProgressUpdated;
        center.AchievementCompleted += AchievementCompleted;
    }

    private void AchievementProgressUpdated(AchievementCenter achievementCenter, AchievementController achievement)
    {
        if (achievementCenter == null || achievement == null)
        {
            return;
        }
        SyncAchievementProgress(achievement);
    }

    /// <summary>
    /// Empty in the base class, as are SyncAchievementCompletion and SyncLeaderboardScore, so
    /// forwarded changes have no effect until a subclass overrides them.
    /// </summary>
    public virtual void SyncAchievementProgress(AchievementController achievement)
    {
    }

    public void SyncAchievementProgresses()
    {
        var center = AchievementCenter.DefaultCenter;
        foreach (AchievementController achievement in center.Achievements)
        {
            // Pushes every achievement, including ones at 0 progress.
            SyncAchievementProgress(achievement);
        }
    }

    private void AchievementCompleted(AchievementCenter achievementCenter, AchievementController achievement)
    {
        // IsCompleted is read when the notice is handled, so a completion notice is ignored if the
        // achievement's progress has since dropped below 1.
        if (achievementCenter == null || achievement == null || !achievement.IsCompleted)
        {
            return;
        }
        SyncAchievementCompletion(achievement);
    }

    public virtual void SyncAchievementCompletion(AchievementController achievement)
    {
    }

    public void SyncAchievementCompletions()
    {
        var center = AchievementCenter.DefaultCenter;
        foreach (AchievementController achievement in center.Achievements)
        {
            // Only achievements already at progress 1 are pushed as completions.
            if (achievement.IsCompleted)
            {
                SyncAchievementCompletion(achievement);
            }
        }
    }

    private void EndListeningToAchievementCenterEvents()
    {
        if (!AchievementCenter.DefaultCenterCreated)
        {
            return;
        }
        var center = AchievementCenter.DefaultCenter;
        center.AchievementProgressUpdated -= AchievementProgressUpdated;
        center.AchievementCompleted -= AchievementCompleted;
    }

    public virtual void ShowAchievementsView()
    {
    }
    #endregion
    #region Leaderboards
    private void BeginListeningToLeaderboardEvents()
    {
        var center = LeaderboardCenter.DefaultCenter;
        center.LeaderboardScoreUpdated += LeaderboardScoreUpdated;
    }

    private void LeaderboardScoreUpdated(LeaderboardCenter leaderboardCenter, LeaderboardController leaderboard)
    {
        if (leaderboardCenter == null || leaderboard == null)
        {
            return;
        }
        SyncLeaderboardScore(leaderboard);
    }

    public virtual void SyncLeaderboardScore(LeaderboardController leaderboard)
    {
    }

    public void SyncLeaderboardScores()
    {
        var center = LeaderboardCenter.DefaultCenter;
        foreach (LeaderboardController leaderboard in center.Leaderboards)
        {
            SyncLeaderboardScore(leaderboard);
        }
    }

    private void EndListeningToLeaderboardEvents()
    {
        if (!LeaderboardCenter.DefaultCenterCreated)
        {
            return;
        }
        var center = LeaderboardCenter.DefaultCenter;
        center.LeaderboardScoreUpdated -= LeaderboardScoreUpdated;
    }

    public virtual void ShowLeaderboardsView()
    {
    }
    #endregion
}
