/*
 * Controls the main menu tab bar. It activates one menu view root at a time, keeps the matching
 * toggle checked, and reacts to the player's account level. Tutorial levels force the Collection
 * view, start a tutorial and lock the tabs; other mapped levels show Play/News with the tabs free.
 * The level handler runs shortly after each enable and whenever the account's level changes. Tab
 * presses arrive as TabBarUIRoot events, and a loading notification hides the menu and shows the
 * loading root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TabBarUIController : MonoBehaviour
{
    #region - Instance Variables -

    /// <summary>
    /// Each config pairs a MenuViewSet with its root. CurrentViewRoot scans this list in order, and
    /// the first match wins.
    /// </summary>
    [SerializeField] List<MenuViewConfig> views;
    
    [SerializeField] private LoadingUIRoot loadingRoot;
    [SerializeField] private TabBarUIRoot tabBarRoot;
    
    [SerializeField] private PlayerAccount.AccountLevel levelToReset;
    [SerializeField] private int valorToReset;
    [SerializeField] private bool showDebugUI;

    [SerializeField] private TutorialUIConfig unlockFirstBlocksTutorialPrefab; 
    [SerializeField] private TutorialUIConfig unlockSecondBlocksTutorialPrefab;
    [SerializeField] private TutorialUIConfig unlockMasteriesAndSigilsTutorialPrefab;

    /// <summary>
    /// Non-null while a tutorial's objects exist. This blocks a second tutorial from being
    /// instantiated until SequenceEnded clears them.
    /// </summary>
    private TutorialUIController tutorialUIController;
    private TutorialUIRoot tutorialUIRoot;
    
    private MenuViewSet currentView;
    private Dictionary<PlayerAccount.AccountLevel, Action> accountLevelHandlers;
    /// <summary>
    /// Keeps the selection sound from playing on the first view assignment, which the account-level
    /// handler makes.
    /// </summary>
    private bool firstTime = true;

    #endregion

    #region - Instance Methods/Properties -
    
    public LoadingUIRoot LoadingRoot { get { return loadingRoot; } }
    public TabBarUIRoot TabBarRoot { get { return tabBarRoot; } }

    public PlayerAccount.AccountLevel LevelToReset { get { return levelToReset; } }
    public int ValorToReset { get { return valorToReset; } }
    public bool ShowDebugUI { get { return showDebugUI; } }
    public TutorialUIConfig UnlockFirstBlocksTutorialPrefab { get { return unlockFirstBlocksTutorialPrefab; } }
    public TutorialUIConfig UnlockSecondBlocksTutorialPrefab { get { return unlockSecondBlocksTutorialPrefab; } }
    public TutorialUIConfig UnlockMasteriesAndSigilsTutorialPrefab { get { return unlockMasteriesAndSigilsTutorialPrefab; } }

    public MenuViewSet CurrentView
    {
        get {return currentView;}
        set
        {
            // Assigning the view that is already current returns here, so it plays no sound and no
            // tweeners.
            if(currentView.Equals(value))
                return;
            
            if(currentView != MenuViewSet.None)
                CurrentViewRoot.gameObject.SetActive(false);
            
            if(!firstTime)
                MusicController.SharedController.PlayMenuSelectSFX();
            
            firstTime = false;
            
            // The view is stored before the toggle is checked. If checking the toggle leads back
            // into this setter through a tab commit event, the Equals check ends that call early.
            currentView = value;

            // Toggle index is the enum value minus one, so the enum's values must follow the
            // toggle list order starting at 1. A view with underlying value 3 checks Toggles[2].
            int toggleIndex = (int)value - 1;
            TabBarRoot.Toggles[toggleIndex].value = true;
            
            // By this point CurrentViewRoot resolves the new view. Every view assigned here needs
            // an entry in views, or the root is null.
            CurrentViewRoot.gameObject.SetActive(true); 
            CurrentViewRoot.PresentationTweener(true);
        }
    }

    public MenuViewRoot CurrentViewRoot
    {
        get 
        {
            foreach(MenuViewConfig config in views)
            {
                if(config.View == CurrentView)
                    return config.Root;
            }

            return null;
        }
    }

    public Dictionary<PlayerAccount.AccountLevel, Action> AccountLevelHandlers
    {
        get
        {
            // The handler map is built on first use and reused afterwards.
            return accountLevelHandlers ?? (accountLevelHandlers = LoadAccountLevelHandlers());
        }
    }

    private Dictionary<PlayerAccount.AccountLevel, Action> LoadAccountLevelHandlers()
    {
        Dictionary<PlayerAccount.AccountLevel, Action> handlers = new Dictionary<PlayerAccount.AccountLevel, Action>();
        // Levels missing from this map have no handler, and both HandleEnable and
        // AccountLevelDidChange then do nothing.
        handlers[PlayerAccount.AccountLevel.None] = LockedUI;
        handlers[PlayerAccount.AccountLevel.UnlockFirstBlocks] = UnlockFirstBlocksTutorial;
        handlers[PlayerAccount.AccountLevel.LevelUpTutorial] = UnlockedUI;
        handlers[PlayerAccount.AccountLevel.UnlockSecondBlocks] = UnlockSecondBlocksTutorial;
        handlers[PlayerAccount.AccountLevel.BlockSelectionTutorial] = UnlockedUI;
        handlers[PlayerAccount.AccountLevel.MasteriesAndSigilsTutorial] = UnlockMasteriesAndSigilsTutorial;
        handlers[PlayerAccount.AccountLevel.Unlocked] = UnlockedUI;
        return handlers;
    }

    public void Awake()
    {
        // Invoke in OnEnable runs on scaled time. A time scale left at zero would stop
        // HandleEnable from ever firing, and Awake runs before OnEnable.
        Time.timeScale = 1;
        
        TabBarRoot.ShowDebugUI(ShowDebugUI);
        BeginListeningToUIEvents();
        BeginListeningToAccountControllerEvents();
        // NotificationCenter calls PlayLoadingStarted by its method name, so renaming that method
        // breaks this link.
        NotificationCenter.DefaultCenter.AddSubscriber(this, "LoadingStartedNotification", "PlayLoadingStarted");
    }

    public void OnEnable()
    {
        // Cancelling first leaves only one pending call when the object is enabled again within
        // 0.3 seconds.
        CancelInvoke("HandleEnable");
        Invoke("HandleEnable", 0.3f);
    }
    private void HandleEnable()
    {
        Action action;
        // Reads the shared controller's current level at the moment of the call. An unmapped level
        // is ignored.
        if(!AccountLevelHandlers.TryGetValue(PlayerAccountController.SharedController.Level, out action))
            return;
        
        action();
    }

    private void BeginListeningToAccountControllerEvents()
    {
        PlayerAccountController.SharedController.Account.LevelChanged += AccountLevelDidChange;
    }

    private void AccountLevelDidChange(PlayerAccount account)
    {
        // A null account is ignored.
        if(account == null)
            return;
        
        Action action;
        if(!AccountLevelHandlers.TryGetValue(account.Level, out action))
            return;

        action();
    }

    private void EndListeningToAccountControllerEvents()
    {
        // Checks the flag first so teardown does not go through SharedController when no shared
        // controller exists.
        if(PlayerAccountController.IsSharedControllerCreated)
            PlayerAccountController.SharedController.Account.LevelChanged -= AccountLevelDidChange;
    }

    /// <summary>
    /// Switches to Collection while the tabs are still live, starts the tutorial, then locks the
    /// tabs. If a tutorial is already running, only the view switch and the lock take effect.
    /// </summary>
    private void UnlockFirstBlocksTutorial()
    {
        CurrentView = MenuViewSet.Collection;

        InstantiateTutorialUIControllerAndRoot(UnlockFirstBlocksTutorialPrefab);
        
        EndListeningToUIEvents();
    }

    private void UnlockSecondBlocksTutorial()
    {
        CurrentView = MenuViewSet.Collection;
        
        InstantiateTutorialUIControllerAndRoot(UnlockSecondBlocksTutorialPrefab);
        
        EndListeningToUIEvents();
    }

    private void UnlockMasteriesAndSigilsTutorial()
    {
        CurrentView = MenuViewSet.Collection;
        
        InstantiateTutorialUIControllerAndRoot(UnlockMasteriesAndSigilsTutorialPrefab);
       
        EndListeningToUIEvents();
    }

    /// <summary>
    /// Unsubscribing before subscribing keeps the handlers from being attached twice. Removing a
    /// handler that is not attached does nothing.
    /// </summary>
    private void UnlockedUI()
    {
        CurrentView = MenuViewSet.PlayNews;
        
        EndListeningToUIEvents();
        BeginListeningToUIEvents();
    }

    /// <summary>
    /// Runs for level None with the same steps as UnlockedUI.
    /// </summary>
    private void LockedUI()
    {
        CurrentView = MenuViewSet.PlayNews;
        
        EndListeningToUIEvents();
        BeginListeningToUIEvents();
    }

    // Connected using NotificationCenter
    public void PlayLoadingStarted()
    {
        // Requires a current view. With no matching root, CurrentViewRoot is null.
        CurrentViewRoot.gameObject.SetActive(false);
        TabBarRoot.gameObject.SetActive(false);
        
        LoadingRoot.gameObject.SetActive(true);
        LoadingRoot.PresentationTweener(true);
    }

    public void OnDestroy()
    {
        EndListeningToUIEvents();        
        EndListeningToAccountControllerEvents();
    }

    private void BeginListeningToUIEvents()
    {
        // The serialized tab bar may be unset, in which case there is nothing to subscribe to.
        if(TabBarRoot == null)
            return;
        
        TabBarRoot.CommitStoreTabPressed += UIControllerCommitStoreTab;
        TabBarRoot.CommitOptionsTabPressed += UIControllerCommitOptionsTab;
        TabBarRoot.CommitSocialTabPressed += UIControllerCommitSocialTab;
        TabBarRoot.CommitPlayNewsTabPressed += UIControllerCommitPlayNewsTab;
        TabBarRoot.CommitCollectionTabPressed += UIControllerCommitCollectionTab;
        
        // Toggles are turned back on here; EndListeningToUIEvents turns them off during tutorials.
        TabBarRoot.EnableToggles(true);
    }

    public void UIControllerCommitStoreTab(TabBarUIRoot controller)
    {
        CurrentView = MenuViewSet.Store;
    }


    public void UIControllerCommitOptionsTab(TabBarUIRoot controller)
    {
        CurrentView = MenuViewSet.Options;
    }

    public void UIControllerCommitSocialTab(TabBarUIRoot controller)
    {
        CurrentView = MenuViewSet.SocialMenu;
    }

    public void UIControllerCommitPlayNewsTab(TabBarUIRoot controller)
    {
        CurrentView = MenuViewSet.PlayNews;
    }

    public void UIControllerCommitCollectionTab(TabBarUIRoot controller)
    {
        CurrentView = MenuViewSet.Collection;
    }

    private void EndListeningToUIEvents()
    {
        if(TabBarRoot == null)
            return;
        
        TabBarRoot.CommitStoreTabPressed -= UIControllerCommitStoreTab;
        TabBarRoot.CommitOptionsTabPressed -= UIControllerCommitOptionsTab;
        TabBarRoot.CommitSocialTabPressed -= UIControllerCommitSocialTab;
        TabBarRoot.CommitPlayNewsTabPressed -= UIControllerCommitPlayNewsTab;
        TabBarRoot.CommitCollectionTabPressed -= UIControllerCommitCollectionTab;

        TabBarRoot.EnableToggles(false);
    }

    /// <summary>
    /// The view is switched first, so the detail id goes to the root of the view just selected.
    /// </summary>
    public void SetView(MenuViewSet view, string detailItemId)
    {
        CurrentView = view;
        CurrentViewRoot.OpenViewWithDetail(detailItemId);
    }

    /// <summary>
    /// Only one tutorial can exist at a time. The UI root is assigned to the controller before its
    /// Start runs, so the controller subscribes to ItemPressed. SequenceEnded is subscribed before
    /// BeginSequence, so even a sequence that ends at once still clears the references.
    /// </summary>
    private void InstantiateTutorialUIControllerAndRoot(TutorialUIConfig config)
    {
        if(tutorialUIRoot != null || tutorialUIController != null)
            return;
        
        tutorialUIController = Instantiate(config.TutorialUIController) as TutorialUIController;
        tutorialUIRoot = Instantiate(config.TutorialUIRoot) as TutorialUIRoot;
        tutorialUIController.UIRoot = tutorialUIRoot;
        
        BeginListeningToTutorialControllerEvents(config.TutorialController);

        config.TutorialController.TutorialUIController = tutorialUIController;
        
        config.TutorialController.BeginSequence();
    }

    private void BeginListeningToTutorialControllerEvents(TutorialController tutorialController)
    {
        if(tutorialController == null)
            return;
        
        tutorialController.SequenceEnded += TutorialSequenceEnded;
    }

    public void TutorialSequenceEnded(TutorialController tutorialController)
    {
        DimissTutorialUIControllerAndRoot(tutorialController);
    }

    private void DimissTutorialUIControllerAndRoot(TutorialController tutorialController)
    {
        // Clearing the references lets the next tutorial handler instantiate a new controller and
        // root.
        if(tutorialUIController == null || tutorialController == null)
            return;
        
        EndListeningToTutorialControllerEvents(tutorialController);

        tutorialUIController = null;
        tutorialUIRoot = null;
    }

    private void EndListeningToTutorialControllerEvents(TutorialController tutorialController)
    {
        if(tutorialController == null)
            return;
        
        tutorialController.SequenceEnded -= TutorialSequenceEnded;
    }

	public void Update()
	{
		// Pressing Escape quits the application from the menu.
		if(Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
	}

    #endregion
}
