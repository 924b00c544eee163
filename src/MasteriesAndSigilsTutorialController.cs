/*
 * Runs the archive tutorial that ends once the player has both activated a mastery and bought a
 * sigil. On Awake it subscribes to the masteries and sigils pages only when the shared account is
 * at the configured current level. It then scans the archive so earlier progress counts, and
 * finishes at once if both are already present at that level. Finishing sets the account to the
 * next level and drops the page subscriptions.
 */
using UnityEngine;

public class MasteriesAndSigilsTutorialController : TutorialController
{
    #region Editor Fields
    [SerializeField]
    private IconLabelDropDownUIController dropDownUIController;

    [SerializeField]
    private ArchiveMasteriesUIPageController archiveMasteriesController;

    [SerializeField]
    private ArchiveSigilsUIPageController archiveSigilsController;

    [SerializeField]
    private PlayerAccount.AccountLevel actualAccountLevel;

    [SerializeField]
    private PlayerAccount.AccountLevel nextAccountLevel;
    #endregion

    #region Private Members
    /// <summary>
    /// Set by the Awake scan or by a mastery activation event; nothing resets it once it is true.
    /// </summary>
    private bool masteryActivated;

    private bool sigilBought;
    #endregion

    #region Properties
    public IconLabelDropDownUIController DropDownUIController { get { return dropDownUIController; } }

    public ArchiveMasteriesUIPageController ArchiveMasteriesController { get { return archiveMasteriesController; } }

    public ArchiveSigilsUIPageController ArchiveSigilsController { get { return archiveSigilsController; } }

    public PlayerAccount.AccountLevel ActualAccountLevel { get { return actualAccountLevel; } }

    public PlayerAccount.AccountLevel NextAccountLevel { get { return nextAccountLevel; } }
    #endregion

    #region Monobehaviour
    public void Awake ()
    {
        BeginListeningToEventsIfNeeded();
        MasteryCheck();
        SigilCheck();
        // The account level is checked as well, so progress found at any other level does not
        // finish the tutorial here.
        if(((PlayerAccountController.SharedController.Account.Level == actualAccountLevel) && masteryActivated) && sigilBought)
        {
            FinishTutorial();
        }
    }
    #endregion
    
    #region Private Method
    private void MasteryCheck()
    {
        ArchiveController controller = ArchiveController.SharedController;
        foreach(BlockArchiveItem item in controller.BlockArchiveItems)
        {
            BlockArchiveEntry entry = controller.Archive.GetBlockEntry(item);
            // One mastery on any block is enough, and the scan stops at the first one.
            if(entry.Masteries.Count > 0)
            {
                masteryActivated = true;
                break;
            }
        }
    }

    private void SigilCheck()
    {
        ArchiveController controller = ArchiveController.SharedController;
        foreach(SigilArchiveItem item in controller.SigilArchiveItems)
        {
            SigilArchiveEntry entry = controller.Archive.SigilSession.GetSigilEntry(item);
            if(entry.Count > 0)
            {
                sigilBought = true;
                break;
            }
        }
    }
    #endregion
    #region Tutorial Controller Override
    public override void BeginNextStep ()
    {
        base.BeginNextStep();

        if (StepSequenceDidEnd())
        {
            return;
        }

        TutorialStepController step = Steps[currentStepIndex];
        step.StepCompleted += CurrentStepCompleted;
        step.StepStarted += CurrentStepStarted;
        // Unlike the battlefield controller, this controller listens for skip requests from its
        // steps.
        step.SkipSteps += HandleSkipSteps;
        step.DropDownUIController = DropDownUIController;
        step.ArchiveMasteriesUIPageController = ArchiveMasteriesController;
        step.ArchiveSigilsUIPageController = ArchiveSigilsController;
        step.TutorialUIController = TutorialUIController;
        SetStepWidget(step);
    }
    #endregion

    #region Step Controller Handlers
    private void HandleSkipSteps (TutorialStepController stepController, int stepToSkipTo)
    {
        // The skip subscription is removed before the index changes, because afterwards
        // Steps[currentStepIndex] names a different step.
        Steps[currentStepIndex].SkipSteps -= HandleSkipSteps;
        // A target of 5 stores 4 here. base.BeginNextStep runs before Steps[currentStepIndex] is
        // read, so the step that actually starts depends on how base.BeginNextStep moves the
        // index.
        currentStepIndex = stepToSkipTo - 1;
        BeginNextStep();
    }
    #endregion

    #region Account Controller

    private void BeginListeningToEventsIfNeeded ()
    {
        // if not, make sure we remove ourselves as an observer (if we were observers before)
        EndListeningToUIControllerEvents();

        // Calling End first means repeated calls cannot leave the handlers attached twice. At any
        // other level the page events are never heard, although the Awake scan still runs.
        if (PlayerAccountController.SharedController.Level == ActualAccountLevel)
        {
            BeginListeningToUIControllerEvents();
        }
    }

    public void OnDestroy ()
    {
        EndListeningToUIControllerEvents();
    }
    #endregion
    #region UIController Events
    private void BeginListeningToUIControllerEvents ()
    {
        // All three references must be set, even though the drop-down is not subscribed to, or
        // neither event is hooked.
        if (DropDownUIController == null || ArchiveMasteriesController == null || ArchiveSigilsController == null)
        {
            return;
        }

        ArchiveMasteriesController.MasteryActivated += MasteryWasUnlocked;
        ArchiveSigilsController.SigilBought += SigilWasUnlocked;
    }

    private void EndListeningToUIControllerEvents ()
    {
        // The masteries controller is null-checked first, and the sigils controller is checked
        // before it is used.
        if (ArchiveMasteriesController == null)
        {
            return;
        }

        ArchiveMasteriesController.MasteryActivated -= MasteryWasUnlocked;
        if (ArchiveSigilsController != null)
        {
            ArchiveSigilsController.SigilBought -= SigilWasUnlocked;
        }
    }

    private void MasteryWasUnlocked (ArchiveMasteriesUIPageController controller, MasteryArchiveItem item)
    {
        if (ArchiveMasteriesController == null || ArchiveMasteriesController != controller || item == null)
        {
            return;
        }

        // The sigil flag may already be true from the Awake scan, so a single event can finish the
        // tutorial.
        masteryActivated = true;

        if(masteryActivated && sigilBought)
        {
            FinishTutorial();
        }
    }

    private void SigilWasUnlocked (ArchiveSigilsUIPageController controller, SigilArchiveItem item)
    {
        if (ArchiveSigilsController == null || ArchiveSigilsController != controller || item == null)
        {
            return;
        }
        sigilBought = true;

        if(masteryActivated && sigilBought)
        {
            FinishTutorial();
        }
    }

    private void FinishTutorial()
    {
        // The event paths reach here without rechecking the level, because their handlers are only
        // subscribed when the account was at the configured level during Awake.
        PlayerAccountController.SharedController.Level = NextAccountLevel;
        EndListeningToUIControllerEvents();
    }
    #endregion
}
