/*
 * Keeps a shared, prefab-loaded list of display entries, one per match in GameNetwork's available
 * matches, built lazily on the first read of MultiplayerMatchEntries. While this object is
 * enabled, any load, addition, removal or info refresh of matches detaches every entry from its
 * match, drops the list and raises MatchEntriesUpdated. Listeners that read the property again
 * then get a freshly built list. On destroy the entries are detached but the list itself is kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerMatchesController : MonoBehaviour {
    // Constants
    public const string PrefabName = "Multiplayer Matches Controller";

    // Static Properties
    private static MultiplayerMatchesController sharedController;
    public static MultiplayerMatchesController SharedController
    {
        get
        {
            if (!IsSharedControllerCreated) sharedController = SingletonUtility.LoadSingleton<MultiplayerMatchesController>(PrefabName);
            return sharedController;
        }
    }
    public static bool IsSharedControllerCreated
    {
        get { return sharedController != null; }
    }

    // Members
    private List<MultiplayerMatchEntry> multiplayerMatchEntries;

    // Events
    public event Action<MultiplayerMatchesController> MatchEntriesUpdated;

    // Methods
    public void OnEnable()
    {
        BeginListeningToGameNetworkEvents();
    }

    private void BeginListeningToGameNetworkEvents()
    {
        GameNetwork.Instance.AvailableMatchesLoaded += GameNetworkAvailableMatchesLoaded;        
        GameNetwork.Instance.AvailableMatchAdded += GameNetworkAvailableMatchesChanged;
        GameNetwork.Instance.AvailableMatchRemoved += GameNetworkAvailableMatchesChanged;
        GameNetwork.Instance.MatchInfoRefreshed += GameNetworkAvailableMatchesChanged;
    }

    private void GameNetworkAvailableMatchesLoaded(GameNetwork gameNetwork)
    {
        AvailableMatchesNeedRefresh();
    }

    private void GameNetworkAvailableMatchesChanged(GameNetwork gameNetwork, GameNetworkMatch match)
    {
        AvailableMatchesNeedRefresh();
    }

    private void AvailableMatchesNeedRefresh()
    {
        // Setting GameNetworkMatch to null makes each entry unsubscribe from its match and from
        // player refreshes, so discarded entries stop reacting to network events. If no list was
        // built yet, reading the property builds one here first.
        foreach (MultiplayerMatchEntry matchEntry in MultiplayerMatchEntries)
        {
            matchEntry.GameNetworkMatch = null;
        }
        multiplayerMatchEntries = null;

        EventUtilities.Notify(MatchEntriesUpdated, this);
    }

    public void OnDisable()
    {
        EndListeningToGameNetworkEvents();
    }

    private void EndListeningToGameNetworkEvents()
    {
        // Teardown checks IsInstanceCreated first so it does not read Instance when no GameNetwork
        // exists.
        if (!GameNetwork.IsInstanceCreated) return;
        GameNetwork.Instance.AvailableMatchesLoaded -= GameNetworkAvailableMatchesLoaded;        
        GameNetwork.Instance.AvailableMatchAdded -= GameNetworkAvailableMatchesChanged;
        GameNetwork.Instance.AvailableMatchRemoved -= GameNetworkAvailableMatchesChanged;
        GameNetwork.Instance.MatchInfoRefreshed -= GameNetworkAvailableMatchesChanged;
    }

    public void OnDestroy()
    {
        UnloadMatches();
    }

    private void UnloadMatches()
    {
        foreach (MultiplayerMatchEntry matchEntry in MultiplayerMatchEntries)
        {
            matchEntry.GameNetworkMatch = null;
        }
    }

    /// <summary>
    /// List of match entries for the player's available matches.
    /// </summary>    
    public List<MultiplayerMatchEntry> MultiplayerMatchEntries
    {
        // A null field means the list was never built or was invalidated; the next read rebuilds
        // and caches it.
        get { return multiplayerMatchEntries ?? (multiplayerMatchEntries = LoadMatches()); }
    }

    /// <summary>
    /// Load match entries from the player's available matches.
    /// </summary>    
    private List<MultiplayerMatchEntry> LoadMatches()
    {
        List<MultiplayerMatchEntry> matches = new List<MultiplayerMatchEntry>();
        AddMatches(matches);
        return matches;
    }

    private void AddMatches(List<MultiplayerMatchEntry> matches)
    {
        GameNetwork gameNetwork;
        List<GameNetworkMatch> availableMatches;

        // With no GameNetwork or no available-matches list, the result is an empty list rather
        // than null.
        if ((gameNetwork = GameNetwork.Instance) == null || (availableMatches = gameNetwork.AvailableMatches) == null) return;
        
        foreach (GameNetworkMatch match in availableMatches)
        {
            MultiplayerMatchEntry newMatchEntry = new MultiplayerMatchEntry();
            // Assigning the match subscribes the entry and fills its fields before it is added.
            newMatchEntry.GameNetworkMatch = match;
            matches.Add(newMatchEntry);
        }
    }
}
