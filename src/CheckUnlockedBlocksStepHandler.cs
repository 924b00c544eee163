/*
 * Skips ahead when every listed block identifier is unlocked in the archive, and otherwise
 * completes the step.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckUnlockedBlocksStepHandler : AutoActivateStepHandler
{
    #region Editor Fields

    [SerializeField]
    private List<string> blocksToCheckIdentifiers;

    [SerializeField]
    private int stepToSkipTo;
    #endregion

    #region Monobehaviour
    public override void StartHandler ()
    {
        int blocksPresent = 0;
        ArchiveController controller = ArchiveController.SharedController;
        foreach(BlockArchiveItem item in controller.BlockArchiveItems)
        {
            if(blocksToCheckIdentifiers.Contains(item.Identifier) && controller.IsItemUnlocked(item))
            {
                blocksPresent++;
            }
        }
        // Counts matching archive items and compares the total with the list length. With two
        // identifiers that are both unlocked, the count is 2 and the skip happens. An empty list
        // gives 0 equal to 0 and also skips.
        if(blocksPresent.Equals(blocksToCheckIdentifiers.Count))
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
