/*
 * Main play menu view that raises a Commit event for each button and for news table presses, each
 * passing this root so the controller can check the source. If the tutorial is unfinished, only
 * the practice button shows; once it is finished, the quickmatch, story and multiplayer buttons
 * show instead. Showing works in two steps: ActivatePlayButtons sets the active flags and zeroes
 * alpha, then AnimatePlayButtons runs 0.1 seconds later and restarts each widget's tweeners. The
 * item table's Pressed event is subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class PlayNewsUIRoot : MenuViewRoot
{
    /// <summary>
    /// The controller compares the root passed in each event with its own UIRoot.
    /// </summary>
    public event System.Action<PlayNewsUIRoot> CommitStoryPlayPressed;
    public event System.Action<PlayNewsUIRoot> CommitQuickmatchPlayPressed;
    public event System.Action<PlayNewsUIRoot> CommitPracticePlayPressed;
    public event System.Action<PlayNewsUIRoot> CommitMultiplayerPlayPressed;
    public event System.Action<PlayNewsUIRoot, NewsItemTableUIController, NewsItemCellUIController> CommitNewsSelected;
    public event System.Action<PlayNewsUIRoot> CommitAchievementsButtonPressed;
    public event System.Action<PlayNewsUIRoot> CommitLeaderboardsButtonPressed;

    /// <summary>
    /// Widget references set in the inspector; SetPlayButtonActive and AnimatePlayButton skip any
    /// that are null.
    /// </summary>
    [SerializeField]
    NewsItemTableUIController itemTable;
    [SerializeField]
    UIWidget storyPlayButton;
    [SerializeField]
    UIWidget practicePlayButton;
    [SerializeField]
    UIWidget quickmatchPlayButton;
    [SerializeField]
    UIWidget multiplayerPlayButton;
    [SerializeField]
    UIWidget news;

    public NewsItemTableUIController ItemTable
    {
        get { return itemTable; }
    }

    public override MenuViewSet View
    {
        get { return MenuViewSet.PlayNews; }
    }

    public UIWidget StoryPlayButton
    {
        get { return storyPlayButton; }
    }

    public UIWidget PracticePlayButton
    {
        get { return practicePlayButton; }
    }

    public UIWidget QuickmatchPlayButton
    {
        get { return quickmatchPlayButton; }
    }

    public UIWidget MultiplayerPlayButton
    {
        get { return multiplayerPlayButton; }
    }

    public UIWidget News
    {
        get { return news; }
    }

    public void Awake()
    {
        // Awake and OnEnable both call DisplayPlayButtons, so the buttons are set up whenever the
        // view becomes active.
        DisplayPlayButtons();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        BeginListeningToTableEvents();
        DisplayPlayButtons();
    }

    void BeginListeningToTableEvents()
    {
        if (ItemTable == null)
        {
            return;
        }

        ItemTable.Pressed += OnNewsPressed;
    }

    void DisplayPlayButtons()
    {
        ActivatePlayButtons(true);
        // Invoke calls the method by its string name after 0.1 seconds, so renaming
        // AnimatePlayButtons would stop this call without a compile error.
        Invoke("AnimatePlayButtons", 0.1f);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        EndListeningToTableEvents();
    }

    void EndListeningToTableEvents()
    {
        if (ItemTable == null)
        {
            return;
        }

        ItemTable.Pressed -= OnNewsPressed;
    }

    public void ReloadNewsData(NewsContainer container)
    {
        // A null container or a missing table leaves the table unchanged.
        if (container == null || ItemTable == null)
        {
            return;
        }

        ItemTable.Container = container;
        ItemTable.ReloadData();
    }

    /// <summary>
    /// The tutorial flag picks the visible set, and passing false hides every button. For example,
    /// with the tutorial finished and active true, Practice is deactivated and the other three are
    /// activated.
    /// </summary>
    public void ActivatePlayButtons(bool active)
    {
        bool isTutorialFinished = PlayerAccountController.SharedController.IsTutorialFinished();
        SetPlayButtonActive(PracticePlayButton, !isTutorialFinished && active);
        SetPlayButtonActive(QuickmatchPlayButton, isTutorialFinished && active);
        SetPlayButtonActive(StoryPlayButton, isTutorialFinished && active);
        SetPlayButtonActive(MultiplayerPlayButton, isTutorialFinished && active);
    }

    void SetPlayButtonActive(UIWidget widget, bool active)
    {
        if (widget == null)
        {
            return;
        }

        // Alpha is zeroed on every call, whether the widget is being shown or hidden.
        widget.alpha = 0f;
        widget.gameObject.SetActive(active);
    }

    /// <summary>
    /// Tweeners play forward on the set that ActivatePlayButtons shows and in reverse on the other
    /// set.
    /// </summary>
    public void AnimatePlayButtons()
    {
        bool isTutorialFinished = PlayerAccountController.SharedController.IsTutorialFinished();
        AnimatePlayButton(PracticePlayButton, !isTutorialFinished);
        AnimatePlayButton(QuickmatchPlayButton, isTutorialFinished);
        AnimatePlayButton(StoryPlayButton, isTutorialFinished);
        AnimatePlayButton(MultiplayerPlayButton, isTutorialFinished);
    }

    void AnimatePlayButton(UIWidget widget, bool forward)
    {
        UITweener[] tweeners;
        // Returns when the widget is null or GetComponents returns null; the tweeners are assigned
        // inside the condition.
        if (widget == null || (tweeners = widget.GetComponents<UITweener>()) == null)
        {
            return;
        }

        foreach (UITweener tweener in tweeners)
        {
            // Each tweener is reset to its start before playing, so repeated displays restart the
            // animation.
            tweener.ResetToBeginning();
            tweener.Play(forward);
        }
    }

    /// <summary>
    /// The controller calls this when a subview closes; the hide method below runs when a subview
    /// opens, and it hides without scheduling any animation.
    /// </summary>
    public void DisplayPlayButtonsAndNews()
    {
        if (News != null) News.gameObject.SetActive(true);
        DisplayPlayButtons();
    }

    public void HidePlayButtonsAndNews()
    {
        if (News != null) News.gameObject.SetActive(false);
        ActivatePlayButtons(false);
    }

    public void OnStoryPlayPressed()
    {
        // Each On method forwards through EventUtilities.Notify with this root as the first
        // argument.
        EventUtilities.Notify(CommitStoryPlayPressed, this);
    }

    public void OnQuickmatchPlayPressed()
    {
        EventUtilities.Notify(CommitQuickmatchPlayPressed, this);
    }

    public void OnPracticePlayPressed()
    {
        EventUtilities.Notify(CommitPracticePlayPressed, this);
    }

    public void OnMultiplayerPlayPressed()
    {
        EventUtilities.Notify(CommitMultiplayerPlayPressed, this);
    }

    public void OnNewsPressed(NewsItemTableUIController table, NewsItemCellUIController cell)
    {
        // Table presses are re-raised with the table and cell appended after this root.
        EventUtilities.Notify(CommitNewsSelected, this, table, cell);
    }

    public void OnAchievementsButtonPressed()
    {
        EventUtilities.Notify(CommitAchievementsButtonPressed, this);
    }

    public void OnLeaderboardsButtonPressed()
    {
        EventUtilities.Notify(CommitLeaderboardsButtonPressed, this);
    }
}
