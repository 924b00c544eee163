/*
 * Runs the menu tutorial in which the player unlocks a set number of blocks from an allowed list
 * on the archive blocks page. On Awake it subscribes to that page's events only when the shared
 * account is at the configured current level. Unlock presses on blocks outside the list are
 * refused through the click context. Each allowed unlock is counted until the target is reached,
 * which raises the account level and unsubscribes. Steps receive the blocks page and tutorial UI
 * controllers and may request skips.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuTutorialController : TutorialController
{
    #region Editor Fields
    [SerializeField]
    private ArchiveBlocksUIPageController archiveBlockController;

    [SerializeField]
    private List<Block> selectableBlocks;

    [SerializeField]
    private int itemsToUnlock;

    [SerializeField]
    private PlayerAccount.AccountLevel actualAccountLevel;

    [SerializeField]
    private PlayerAccount.AccountLevel nextAccountLevel;
    #endregion

    #region Private Members
    /// <summary>
    /// Starts at zero each time this component is loaded and only counts unlocks of listed blocks.
    /// </summary>
    private int itemsUnlocked;
    #endregion

    #region Properties
    public ArchiveBlocksUIPageController ArchiveBlockController { get { return archiveBlockController; } }

    public List<Block> SelectableBlocks { get { return selectableBlocks; } }

    public int ItemsToUnlock { get { return itemsToUnlock; } }

    public PlayerAccount.AccountLevel ActualAccountLevel { get { return actualAccountLevel; } }

    public PlayerAccount.AccountLevel NextAccountLevel { get { return nextAccountLevel; } }
    #endregion

    #region Monobehaviour
    public void Awake ()
    {
        BeginListeningToEventsIfNeeded();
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
        step.SkipSteps += HandleSkipSteps;
        step.ArchiveBlocksUIPageController = ArchiveBlockController;
        step.TutorialUIController = TutorialUIController;
        SetStepWidget(step);
    }
    #endregion

    #region Step Controller Handlers
    private void HandleSkipSteps (TutorialStepController stepController, int stepToSkipTo)
    {
        Steps[currentStepIndex].SkipSteps -= HandleSkipSteps;
        // A target of 3 stores 2 here; the BeginNextStep call that follows decides from there
        // which step starts.
        currentStepIndex = stepToSkipTo - 1;
        BeginNextStep();
        // A skip also finishes the tutorial, whatever the unlock count. That raises the account
        // level and drops the page subscriptions.
        FinishTutorial();
    }
    #endregion

    #region Account Controller

    private void BeginListeningToEventsIfNeeded ()
    {
        // if not, make sure we remove ourselves as an observer (if we were observers before)
        EndListeningToUIControllerEvents();

        // Calling End first means repeated calls cannot leave the handlers attached twice.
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
        if (ArchiveBlockController == null)
        {
            return;
        }

        ArchiveBlockController.TableWillBeReloaded += TableIsGoingToBeRealoaded;
        ArchiveBlockController.ItemUnlockButtonPressed += ItemUnlockButtonWasPressed;
        ArchiveBlockController.ItemUnlocked += ItemWasUnlocked;
    }

    private void EndListeningToUIControllerEvents ()
    {
        if (ArchiveBlockController == null)
        {
            return;
        }

        ArchiveBlockController.TableWillBeReloaded -= TableIsGoingToBeRealoaded;
        ArchiveBlockController.ItemUnlockButtonPressed -= ItemUnlockButtonWasPressed;
        ArchiveBlockController.ItemUnlocked -= ItemWasUnlocked;
    }

    private void TableIsGoingToBeRealoaded (ArchiveBlocksListUIPageController controller)
    {
        // Only filters by sender; no further action is taken for a reload.
        if (ArchiveBlockController == null || ArchiveBlockController != controller)
        {
            return;
        }

    }

    private void ItemUnlockButtonWasPressed (ArchiveBlocksUIPageController controller, BlockArchiveItem item, ArchiveBlocksListUIPageController.ArchiveBlockClickedAllowContext context)
    {
        if (ArchiveBlockController == null || ArchiveBlockController != controller || item == null || context == null)
        {
            return;
        }
        // For listed blocks AllowSelection is left as the page set it; only unlisted blocks are
        // actively refused.
        if (!SelectableBlocks.Contains(item.Block))
        {
            context.AllowSelection = false;
        }
    }

    private void ItemWasUnlocked (ArchiveBlocksUIPageController controller, BlockArchiveItem item)
    {
        // Unlocks of blocks outside SelectableBlocks are not counted.
        if (ArchiveBlockController == null || ArchiveBlockController != controller || item == null || !SelectableBlocks.Contains(item.Block))
        {
            return;
        }
        itemsUnlocked++;

        // With ItemsToUnlock at 2, the second counted unlock finishes the tutorial. A value of 0
        // or less finishes it on the first counted unlock.
        if (itemsUnlocked >= ItemsToUnlock)
        {
            // Do something to finish the tutorial
            FinishTutorial();
        }
    }

    private void FinishTutorial()
    {
        PlayerAccountController.SharedController.Level = NextAccountLevel;
        EndListeningToUIControllerEvents();
    }
    #endregion
}
