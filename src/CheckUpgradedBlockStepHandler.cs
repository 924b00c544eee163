/*
 * Branches on block upgrades. The first archived block whose mastery level is above zero sends the
 * step controller to the configured step. If no such block is found, the step completes and the
 * next step follows.
 */
using UnityEngine;

public class CheckUpgradedBlockStepHandler : AutoActivateStepHandler
{
    #region Editor Fields

    [SerializeField]
    private int stepToSkipTo;

    #endregion

    #region Monobehaviour
    public override void StartHandler ()
    {
        bool blockUpgraded = false;
        ArchiveController controller = ArchiveController.SharedController;
        foreach (BlockArchiveItem item in controller.BlockArchiveItems)
        {
            BlockArchiveEntry entry = controller.Archive.GetBlockEntry(item);
            // A mastery level of 0 counts as not upgraded.
            if (entry.MasteryLevel > 0)
            {
                blockUpgraded = true;
                break;
            }
        }

        if (blockUpgraded)
        {
            StepController.SkipToStep(stepToSkipTo);
        }
        else
        {
            CompleteHandler();
        }
    }
    #endregion
}
