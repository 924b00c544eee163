/*
 * Drives the play-and-news menu by turning its PlayNewsUIRoot's button and news events into
 * actions. Some events store a MatchConfig on MatchController.SharedController and then load a
 * scene; others open the story or multiplayer subview, or show a news detail view. The practice
 * button picks a tutorial by account level through a dictionary that is built on first use. On
 * Awake and on each regain of app focus, it asks GameNetwork to load available multiplayer
 * matches, or waits for LocalPlayerAuthenticated if the local player is not yet authenticated.
 * Subview event handlers are attached in OnEnable and removed in OnDisable, and UI root handlers
 * are attached through the base class's listen hooks.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayNewsUIController : MenuViewController<PlayNewsUIRoot>
{
    /// <summary>
    /// LoadScene publishes a notification under this name right before each scene load it starts,
    /// so subscribers can match on the string.
    /// </summary>
    public const string LoadingStartedNotificationName = "LoadingStartedNotification";

    [SerializeField]
    NewsDetailUIRoot detailUIPrefab;
    /// <summary>
    /// The detail view currently tracked; it is set on news selection and cleared only when
    /// DimissDetailRoot receives this same instance.
    /// </summary>
    NewsDetailUIRoot detailUIRoot;

    /// <summary>
    /// Set in the inspector; each one is written to MatchController.SharedController.MatchConfig
    /// before its scene loads.
    /// </summary>
    [SerializeField]
    MatchConfig quickmatchConfig;
    [SerializeField]
    MatchConfig basicsTutorialMatchConfig;
    [SerializeField]
    MatchConfig levelUpTutorialMatchConfig;
    [SerializeField]
    MatchConfig blockSelectionTutorialMatchConfig;

    /// <summary>
    /// These subviews are shown by the story and multiplayer buttons; when one is null, its
    /// subscribe and unsubscribe methods skip it.
    /// </summary>
    [SerializeField]
    StoryMissionUIController storyMissionController;
    [SerializeField]
    MultiplayerMatchUIController multiplayerMatchController;

    /// <summary>
    /// Maps an account level to a tutorial loader; stays null until AccountLevelHandlers is first
    /// read.
    /// </summary>
    Dictionary<PlayerAccount.AccountLevel, System.Action> accountLevelHandlers;

    public NewsDetailUIRoot DetailUIPrefab
    {
        get { return detailUIPrefab; }
    }

    public MatchConfig QuickmatchConfig
    {
        get { return quickmatchConfig; }
    }

    public MatchConfig BasicsTutorialMatchConfig
    {
        get { return basicsTutorialMatchConfig; }
    }

    public MatchConfig LevelUpTutorialMatchConfig
    {
        get { return levelUpTutorialMatchConfig; }
    }

    public MatchConfig BlockSelectionTutorialMatchConfig
    {
        get { return blockSelectionTutorialMatchConfig; }
    }

    public StoryMissionUIController StoryMissionController
    {
        get { return storyMissionController; }
    }

    public MultiplayerMatchUIController MultiplayerMatchController
    {
        get { return multiplayerMatchController; }
    }

    public Dictionary<PlayerAccount.AccountLevel, System.Action> AccountLevelHandlers
    {
        // The first read builds and caches the dictionary, and later reads return that same
        // instance.
        get { return accountLevelHandlers ?? (accountLevelHandlers = LoadAccountLevelHandlers()); }
    }

    /// <summary>
    /// Only three levels get entries, and any other level has no handler. For example,
    /// BlockSelectionTutorial maps to LoadBlockSelectionTutorialScene, which loads the
    /// BlockSelectionTutorial scene.
    /// </summary>
    Dictionary<PlayerAccount.AccountLevel, System.Action> LoadAccountLevelHandlers()
    {
        Dictionary<PlayerAccount.AccountLevel, System.Action> handlers = new Dictionary<PlayerAccount.AccountLevel, System.Action>();
        handlers[PlayerAccount.AccountLevel.None] = LoadBasicsTutorialScene;
        handlers[PlayerAccount.AccountLevel.LevelUpTutorial] = LoadLevelUpTutorialScene;
        handlers[PlayerAccount.AccountLevel.BlockSelectionTutorial] = LoadBlockSelectionTutorialScene;
        return handlers;
    }

    public void Awake()
    {
        // When the player is not authenticated yet, this call only registers for the
        // authentication event.
        LoadAvailableMultiplayerMatches();
    }

    void LoadAvailableMultiplayerMatches()
    {
        // An early return here is retried through GameNetworkLocalPlayerAuthenticated once
        // authentication happens.
        if (DidSetupWaitingForPlayerAuthentication())
        {
            return;
        }

        Debug.Log(name + ".LoadAvailableMultiplayerMatches()");
        GameNetwork.Instance.LoadAvailableMatches();
    }

    /// <summary>
    /// Returns true, and leaves one LocalPlayerAuthenticated subscription in place, when the local
    /// player is unauthenticated; otherwise returns false without subscribing.
    /// </summary>
    bool DidSetupWaitingForPlayerAuthentication()
    {
        GameNetwork gameNetwork = GameNetwork.Instance;
        bool didSetup = gameNetwork.IsLocalPlayerAuthenticated == false;

        if (didSetup)
        {
            Debug.Log(name + ".DidSetupWaitingForPlayerAuthentication()");
            // Removing the handler before adding it keeps it from being attached twice, since this
            // runs again on every focus regain while the player is still unauthenticated.
            EndListeningToPlayerAuthenticationEvents();
            BeginListeningToPlayerAuthenticationEvents();
        }

        return didSetup;
    }

    void BeginListeningToPlayerAuthenticationEvents()
    {
        GameNetwork.Instance.LocalPlayerAuthenticated += GameNetworkLocalPlayerAuthenticated;
    }

    void GameNetworkLocalPlayerAuthenticated(GameNetwork gameNetwork)
    {
        // Detaches first so the handler fires once per wait; if the retry still finds no
        // authenticated player, it subscribes again.
        EndListeningToPlayerAuthenticationEvents();

        LoadAvailableMultiplayerMatches();
    }

    void EndListeningToPlayerAuthenticationEvents()
    {
        // Skips when no GameNetwork instance was ever created, so OnDestroy does not go through
        // GameNetwork.Instance in that case.
        if (GameNetwork.IsInstanceCreated == false)
        {
            return;
        }

        GameNetwork.Instance.LocalPlayerAuthenticated -= GameNetworkLocalPlayerAuthenticated;
    }

    public void OnDestroy()
    {
        EndListeningToPlayerAuthenticationEvents();
    }

    /// <summary>
    /// Unity calls this when focus changes; each regain of focus reloads the match list or waits
    /// for authentication.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        Debug.Log(name + ".OnApplicationFocus() - focus = " + focus);

        if (focus)
        {
            LoadAvailableMultiplayerMatches();
        }
    }

    /// <summary>
    /// The subview handlers exist only while this component is enabled; OnDisable removes the same
    /// handlers.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        BeginListeningToStoryMissionsEvents();
        BeginListeningToMultiplayerMatchEvents();
    }

    void BeginListeningToStoryMissionsEvents()
    {
        if (StoryMissionController == null)
        {
            return;
        }

        StoryMissionController.MissionStarted += StartMission;
        StoryMissionController.StoryViewClosed += StoryViewClosed;
    }

    void BeginListeningToMultiplayerMatchEvents()
    {
        if (MultiplayerMatchController == null)
        {
            return;
        }

        MultiplayerMatchController.CommitMatchStart += MultiplayerCommitMatchStart;
        MultiplayerMatchController.MultiplayerViewClosed += MultiplayerViewClosed;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        EndListeningToStoryMissionsEvents();
        EndListeningToMultiplayerMatchEvents();
    }

    void EndListeningToStoryMissionsEvents()
    {
        if (StoryMissionController == null)
        {
            return;
        }

        StoryMissionController.MissionStarted -= StartMission;
        StoryMissionController.StoryViewClosed -= StoryViewClosed;
    }

    void EndListeningToMultiplayerMatchEvents()
    {
        if (MultiplayerMatchController == null)
        {
            return;
        }

        MultiplayerMatchController.CommitMatchStart -= MultiplayerCommitMatchStart;
        MultiplayerMatchController.MultiplayerViewClosed -= MultiplayerViewClosed;
    }

    /// <summary>
    /// Multiplayer starts and story missions share one path: store the config on the shared
    /// MatchController, then load the Play scene. The event is ignored if the controller or the
    /// config is null.
    /// </summary>
    void MultiplayerCommitMatchStart(MultiplayerMatchUIController controller, MatchConfig headToHeadConfig)
    {
        if (controller == null || headToHeadConfig == null)
        {
            return;
        }

        MatchController.SharedController.MatchConfig = headToHeadConfig;

        LoadScene(SceneConfig.Scenes.Play);
    }

    void StartMission(StoryMissionUIController controller, MatchConfig missionConfig)
    {
        if (controller == null || missionConfig == null)
        {
            return;
        }

        MatchController.SharedController.MatchConfig = missionConfig;

        LoadScene(SceneConfig.Scenes.Play);
    }

    void StoryViewClosed(StoryMissionUIController controller)
    {
        // Events from any controller other than the assigned subview are ignored. Otherwise the
        // subview is deactivated and the main buttons and news come back; the multiplayer close
        // handler below does the same.
        if (UIRoot == null || controller == null || controller != StoryMissionController)
        {
            return;
        }

        MusicController.SharedController.PlayMenuCancelSFX();
        controller.gameObject.SetActive(false);
        UIRoot.DisplayPlayButtonsAndNews();
    }

    void MultiplayerViewClosed(MultiplayerMatchUIController controller)
    {
        if (UIRoot == null || controller == null || controller != MultiplayerMatchController)
        {
            return;
        }

        MusicController.SharedController.PlayMenuCancelSFX();
        controller.gameObject.SetActive(false);
        UIRoot.DisplayPlayButtonsAndNews();
    }

    /// <summary>
    /// The notification goes out before LoadSceneAsync, so listeners hear of the load before it
    /// begins.
    /// </summary>
    void LoadScene(SceneConfig.Scenes scene)
    {
        NotificationCenter.DefaultCenter.PublishNotification(new Notification(this, LoadingStartedNotificationName));
        AppController.SharedController.LoadSceneAsync(scene);
    }

    /// <summary>
    /// The base class calls this; this controller's own UI root handlers are attached after the
    /// base ones.
    /// </summary>
    protected override void BeginListeningToUIEvents()
    {
        base.BeginListeningToUIEvents();
        HandleBeginListeningToUIEvents();
    }

    /// <summary>
    /// Refills the news table from NewsContainer.SharedContainer; does nothing without a UI root.
    /// </summary>
    protected override void ReloadTableData()
    {
        if (UIRoot == null)
        {
            return;
        }

        UIRoot.ReloadNewsData(NewsContainer.SharedContainer);
    }

    void HandleBeginListeningToUIEvents()
    {
        if (UIRoot == null)
        {
            return;
        }

        UIRoot.CommitStoryPlayPressed += UIControllerStoryPlayButtonPressed;
        UIRoot.CommitQuickmatchPlayPressed += UIControllerQuickmatchPlayButtonPressed;
        UIRoot.CommitPracticePlayPressed += UIControllerPracticePlayButtonPressed;
        UIRoot.CommitMultiplayerPlayPressed += UIControllerMultiplayerPlayButtonPressed;
        UIRoot.CommitNewsSelected += UIControllerNewsSelected;

		UIRoot.CommitAchievementsButtonPressed += UIRootCommitAchievementsButtonPressed;
		UIRoot.CommitLeaderboardsButtonPressed += UIRootCommitLeaderboardsButtonPressed;

        // This subscription is on a shared controller, not on UIRoot, so its removal is guarded
        // separately in HandleEndListeningToUIEvents.
        PlayerAccountController.SharedController.PlayerInfoUpdated += PlayerInfoWasUpdated;
    }

    void PlayerInfoWasUpdated(PlayerAccountController controller)
    {
    }

    public void UIControllerStoryPlayButtonPressed(PlayNewsUIRoot root)
    {
        // Button handlers ignore events raised by any root other than the current UIRoot.
        if (root == null || root != UIRoot || StoryMissionController == null)
        {
            return;
        }

        MusicController.SharedController.PlayMenuSelectSFX();
        // Data is reloaded before the subview is activated, then the menu's buttons and news are
        // hidden behind it.
        StoryMissionController.ReloadData();
        StoryMissionController.gameObject.SetActive(true);
        UIRoot.HidePlayButtonsAndNews();
    }

    public void UIControllerPracticePlayButtonPressed(PlayNewsUIRoot root)
    {
        if (root == null || root != UIRoot)
        {
            return;
        }

        MusicController.SharedController.PlayMenuSelectSFX();

        // The current account level selects the tutorial. For example, level None runs
        // LoadBasicsTutorialScene, which stores BasicsTutorialMatchConfig and loads the
        // BasicsTutorial scene. A level with no entry stops after the sound.
        PlayerAccount.AccountLevel level = PlayerAccountController.SharedController.Level;
        System.Action handler;
        if (AccountLevelHandlers.TryGetValue(level, out handler) == false)
        {
            return;
        }

        handler();
    }

    public void UIControllerQuickmatchPlayButtonPressed(PlayNewsUIRoot root)
    {
        if (root == null || root != UIRoot)
        {
            return;
        }

        MusicController.SharedController.PlayMenuSelectSFX();

        // Quickmatch goes straight to the Play scene with no subview in between.
        MatchController.SharedController.MatchConfig = QuickmatchConfig;

        LoadScene(SceneConfig.Scenes.Play);
    }

    public void UIControllerMultiplayerPlayButtonPressed(PlayNewsUIRoot root)
    {
        if (root == null || root != UIRoot)
        {
            return;
        }

        // Same show sequence as the story button, applied to the multiplayer subview.
        MusicController.SharedController.PlayMenuSelectSFX();
        MultiplayerMatchController.ReloadData();
        MultiplayerMatchController.gameObject.SetActive(true);
        UIRoot.HidePlayButtonsAndNews();
    }

    private void UIRootCommitAchievementsButtonPressed(PlayNewsUIRoot root)
    {
        // Achievements and leaderboards hand off to GameNetwork's own views; only a null root
        // stops them.
        if (root == null)
        {
            return;
        }

		GameNetwork.Instance.ShowAchievementsView();
    }

	private void UIRootCommitLeaderboardsButtonPressed(PlayNewsUIRoot root)
	{
        if (root == null)
        {
            return;
        }

		GameNetwork.Instance.ShowLeaderboardsView();
	}

    /// <summary>
    /// Each tutorial loader does nothing when its config is unset; otherwise it stores the config
    /// and loads its own scene.
    /// </summary>
    void LoadBasicsTutorialScene()
    {
        if (BasicsTutorialMatchConfig == null)
        {
            return;
        }

        MatchController.SharedController.MatchConfig = BasicsTutorialMatchConfig;

        LoadScene(SceneConfig.Scenes.BasicsTutorial);
    }

    void LoadLevelUpTutorialScene()
    {
        if (LevelUpTutorialMatchConfig == null)
        {
            return;
        }

        MatchController.SharedController.MatchConfig = LevelUpTutorialMatchConfig;

        LoadScene(SceneConfig.Scenes.LevelUpTutorial);
    }

    void LoadBlockSelectionTutorialScene()
    {
        if (BlockSelectionTutorialMatchConfig == null)
        {
            return;
        }

        MatchController.SharedController.MatchConfig = BlockSelectionTutorialMatchConfig;

        LoadScene(SceneConfig.Scenes.BlockSelectionTutorial);
    }

    /// <summary>
    /// Each news selection clones a fresh detail view from the prefab, fills it from the cell's
    /// Item, and listens for its close button.
    /// </summary>
    public void UIControllerNewsSelected(PlayNewsUIRoot root, NewsItemTableUIController table, NewsItemCellUIController cell)
    {
        if (root == null || root != UIRoot || table == null || cell == null)
        {
            return;
        }

        MusicController.SharedController.PlayMenuSelectSFX();

        // The new instance becomes the tracked detailUIRoot that DimissDetailRoot compares
        // against.
        detailUIRoot = Instantiate(DetailUIPrefab) as NewsDetailUIRoot;
        detailUIRoot.SetupUI(cell.Item);
        BeginListeningToDetailUIEvents(detailUIRoot);
    }

    void BeginListeningToDetailUIEvents(NewsDetailUIRoot detailUIRoot)
    {
        if (detailUIRoot == null)
        {
            return;
        }

        detailUIRoot.CloseButtonPressed += DetailUICloseButtonPressed;
    }

    public void DetailUICloseButtonPressed(NewsDetailUIRoot detailUIRoot)
    {
        MusicController.SharedController.PlayMenuCancelSFX();
        // The cancel sound plays before DimissDetailRoot checks which view sent the close.
        DimissDetailRoot(detailUIRoot);
    }

    void DimissDetailRoot(NewsDetailUIRoot detailUIRoot)
    {
        // Only the tracked detail view is dismissed; any other instance is left untouched.
        if (detailUIRoot == null || detailUIRoot != this.detailUIRoot)
        {
            return;
        }

        // The handler is detached before Destroy, and the field is cleared afterward so a repeated
        // close of the same view does nothing.
        EndListeningToDetailUIEvents(detailUIRoot);
        Destroy(detailUIRoot.gameObject);
        this.detailUIRoot = null;
    }

    void EndListeningToDetailUIEvents(NewsDetailUIRoot detailUIRoot)
    {
        if (detailUIRoot == null)
        {
            return;
        }

        detailUIRoot.CloseButtonPressed -= DetailUICloseButtonPressed;
    }

    /// <summary>
    /// Mirrors BeginListeningToUIEvents: base cleanup runs first, then this controller's handlers
    /// are removed.
    /// </summary>
    protected override void EndListeningToUIEvents()
    {
        base.EndListeningToUIEvents();
        HandleEndListeningToUIEvents();
    }

    void HandleEndListeningToUIEvents()
    {
        if (UIRoot == null)
        {
            return;
        }

        UIRoot.CommitStoryPlayPressed -= UIControllerStoryPlayButtonPressed;
        UIRoot.CommitQuickmatchPlayPressed -= UIControllerQuickmatchPlayButtonPressed;
        UIRoot.CommitPracticePlayPressed -= UIControllerPracticePlayButtonPressed;
        UIRoot.CommitMultiplayerPlayPressed -= UIControllerMultiplayerPlayButtonPressed;
        UIRoot.CommitNewsSelected -= UIControllerNewsSelected;

		UIRoot.CommitAchievementsButtonPressed -= UIRootCommitAchievementsButtonPressed;
		UIRoot.CommitLeaderboardsButtonPressed -= UIRootCommitLeaderboardsButtonPressed;

        // Unsubscribes only when the shared PlayerAccountController exists, so this does not go
        // through SharedController when none was created.
        if (PlayerAccountController.IsSharedControllerCreated)
        {
            PlayerAccountController.SharedController.PlayerInfoUpdated -= PlayerInfoWasUpdated;
        }
    }
}
