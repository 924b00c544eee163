/*
 * Branches on saved sigils. When any sigil archive entry has a count above zero, the step
 * controller skips to the configured step; otherwise the step completes. The inherited
 * StartHandler is replaced entirely, so the step does not complete before the check runs.
 */
using UnityEngine;

public class CheckSigilStepHandler : AutoActivateStepHandler
{
    #region Editor Fields

    [SerializeField]
    private int stepToSkipTo;

    #endregion

    #region Monobehaviour

    public override void StartHandler ()
    {
        bool sigilPresent = false;
        ArchiveController controller = ArchiveController.SharedController;
        foreach (SigilArchiveItem item in controller.SigilArchiveItems)
        {
            SigilArchiveEntry entry = controller.Archive.SigilSession.GetSigilEntry(item);
            if (entry.Count > 0)
            {
                sigilPresent = true;
                break;
            }
        }

        if (sigilPresent)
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
