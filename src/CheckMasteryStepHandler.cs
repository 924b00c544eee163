/*
 * Branches the tutorial on saved progress. If any archived block has at least one mastery, the
 * step controller jumps to the configured step. Otherwise this step completes and the sequence
 * moves on as usual.
 */
using UnityEngine;

public class CheckMasteryStepHandler : AutoActivateStepHandler
{
    #region Editor Fields

    [SerializeField]
    private int stepToSkipTo;

    #endregion

    #region Monobehaviour
    public override void StartHandler ()
    {
        bool masteryPresent = false;
        ArchiveController controller = ArchiveController.SharedController;
        foreach (BlockArchiveItem item in controller.BlockArchiveItems)
        {
            BlockArchiveEntry entry = controller.Archive.GetBlockEntry(item);
            if (entry.Masteries.Count > 0)
            {
                masteryPresent = true;
                break;
            }
        }

        if (masteryPresent)
        {
            // CompleteHandler is not called on this path; the jump takes the place of completion.
            StepController.SkipToStep(stepToSkipTo);
        }
        else
        {
            CompleteHandler();
        }
    }
    #endregion
}
