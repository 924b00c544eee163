/*
 * Presents one network match as display data for a match list: the opponent's name and picture,
 * whether it is the local player's turn, and whether an opponent has joined. Assigning
 * GameNetworkMatch moves the match and player-info subscriptions to the new match, fills the
 * fields from its participants and raises Changed. Later match changes or refreshed player info
 * refill the fields the same way. Every property setter raises Changed, so one refill can notify
 * listeners several times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable] 
public class MultiplayerMatchEntry {
    // Constants
    private const string unknownPlayerLocalizationKey = "PlayNews_MultiplayerUnknownOpponent";
    
    // Members
    [SerializeField] private string opponentName;
    [SerializeField] private Texture2D opponentPicture;
    [SerializeField] private bool isPlayerTurn;
    [SerializeField] private bool opponentFound;
    private GameNetworkMatch gameNetworkMatch;

    // Events
    public event Action<MultiplayerMatchEntry> Changed;

    // Properties
    public string OpponentName
    {
        get { return opponentName; }
        set {
            opponentName = value;
            NotifyChanged();
        }
    }

    public Texture2D OpponentPicture
    {
        get { return opponentPicture; }
        set {
            opponentPicture = value;
            NotifyChanged();
        }
    }

    public bool IsPlayerTurn
    {
        get { return isPlayerTurn; }
        set {
            isPlayerTurn = value;
            NotifyChanged();
        }
    }

    public bool OpponentFound
    {
        get { return opponentFound; }
        set {
            opponentFound = value;
            NotifyChanged();
        }
    }

    public GameNetworkMatch GameNetworkMatch
    {
        get { return gameNetworkMatch; }
        set {
            // Unsubscribing runs before the field is replaced because both End methods read
            // GameNetworkMatch and must detach from the old match. Assigning null therefore only
            // detaches and leaves the displayed values as they were.
            EndListeningToMatchEvents();
            EndListeningToPlayerEvents();

            gameNetworkMatch = value;
            SetupData();

            BeginListeningToMatchEvents();
            BeginListeningToPlayerEvents();

            NotifyChanged();
        }
    }

    // Methods
    private void NotifyChanged()
    {
        EventUtilities.Notify(Changed, this);
    }

    private void SetupData()
    {
        if (GameNetworkMatch == null) return;

        List<GameNetworkParticipant> participants = GameNetworkMatch.Participants;
        SetupOpponentNameAndPicture(participants); 
        
        GameNetworkParticipant currentParticipant = GameNetworkMatch.CurrentParticipant;
        SetupIsPlayerTurn(currentParticipant);
    }

    private void SetupOpponentNameAndPicture(List<GameNetworkParticipant> participants)
    {
        if (participants == null) return;
        
        // With no remote player yet, the placeholder text is shown and the picture cleared;
        // OpponentFound is not touched here.
        if (StillLookingForAnOpponent(participants))
        {         
            OpponentName = Localization.Get(unknownPlayerLocalizationKey);
            OpponentPicture = null;            
        } else
        {
            // Each participant may set the name and picture, and the last remote player wins. For
            // [local, remote with alias A], the local entry leaves the name as is, the placeholder
            // fills it if empty, then the remote entry sets it to A.
            foreach (GameNetworkParticipant participant in participants)
            {
                SetupOpponentName(participant);
                if (string.IsNullOrEmpty(OpponentName)) OpponentName = Localization.Get(unknownPlayerLocalizationKey);
                SetupOpponentPicture(participant);
            }
            OpponentFound = true;
        }
    }

    /// <summary>
    /// Returns false as soon as a non-null participant has a player who is not local; an empty
    /// list, or one with only local or missing players, gives true.
    /// </summary>
    private bool StillLookingForAnOpponent(List<GameNetworkParticipant> participants)
    {
        foreach (GameNetworkParticipant participant in participants)
        {
            if (participant == null) continue;
            GameNetworkPlayer player = participant.Player;
            if (player != null && ! GameNetwork.Instance.IsLocalPlayer(player)) return false;
        }
        return true;
    }

    private void SetupOpponentName(GameNetworkParticipant participant)
    {
        if (participant == null) return;
        GameNetworkPlayer player = participant.Player;
        if (player == null) return;
        if (GameNetwork.Instance.IsLocalPlayer(player)) return;
        // Empty aliases are skipped, so a name from an earlier participant or the placeholder is
        // kept.
        if (string.IsNullOrEmpty(player.Alias)) return;
        OpponentName = player.Alias;
    }

    private void SetupOpponentPicture(GameNetworkParticipant participant)
    {
        if (participant == null) return;
        GameNetworkPlayer player = participant.Player;
        if (player == null) return;
        if (GameNetwork.Instance.IsLocalPlayer(player)) return;
        if (player.ProfilePhoto == null) return;
        OpponentPicture = player.ProfilePhoto;
    }

    private void SetupIsPlayerTurn(GameNetworkParticipant participant)
    {
        // True only when the current participant has a player and that player is local; a null
        // current participant means it is not the player's turn.
        IsPlayerTurn = participant != null && participant.Player != null && GameNetwork.Instance.IsLocalPlayer(participant.Player);
    }

    private void BeginListeningToMatchEvents()
    {
        if (GameNetworkMatch == null) return;
        GameNetworkMatch.Changed += GameNetworkMatchChanged;
    }

    private void BeginListeningToPlayerEvents()
    {
        if (GameNetworkMatch == null) return;
        // The subscription on the shared GameNetwork is made only when a match is set, matching
        // the guarded removal in EndListeningToPlayerEvents so adds and removes stay paired.
        GameNetwork.Instance.PlayersInfoRefreshed += PlayersInfoWasRefreshed;
    }

    private void GameNetworkMatchChanged(GameNetworkMatch gameNetworkMatch)
    {
        // The parameter shadows the property; events from any match other than the one now held
        // are ignored.
        if (gameNetworkMatch == null || gameNetworkMatch != GameNetworkMatch) return;
        SetupData();
        NotifyChanged();
    }

    private void PlayersInfoWasRefreshed(GameNetwork gameNetwork)
    {
        if (gameNetwork == null) return;
        SetupData();
        NotifyChanged();
    }

    private void EndListeningToMatchEvents()
    {
        if (GameNetworkMatch == null) return;
        GameNetworkMatch.Changed -= GameNetworkMatchChanged;
    }

    private void EndListeningToPlayerEvents()
    {
        if (GameNetworkMatch == null) return;
        GameNetwork.Instance.PlayersInfoRefreshed -= PlayersInfoWasRefreshed;
    }
}
