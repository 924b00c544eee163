/*
 * Tracks the share of a wanted number of inscribed sigils that reach at least a set level. It
 * recomputes this from the shared archive once in Awake and again on every SigilSessionChanged
 * notification.
 */
using UnityEngine;

public class InscribedSigilsAchievementController : AchievementController
{
    [SerializeField] private int wantedQuantity;
    [SerializeField] private int sigilsLevel;
    #region Properties
    public int WantedQuantity
    {
        get { return wantedQuantity; }
    }

    public int SigilsLevel
    {
        get { return sigilsLevel; }
    }
    #endregion
    #region Unity Methods
    private void Awake()
    {
        CalculateProgress();
        ArchiveController.SharedController.Archive.SigilSessionChanged += UpdateProgress;
    }

    private void OnDestroy()
    {
        // Skips detaching when no shared controller exists, so SharedController is not read during
        // teardown.
        if (ArchiveController.IsSharedControllerCreated)
        {
            ArchiveController.SharedController.Archive.SigilSessionChanged -= UpdateProgress;
        }
    }
    #endregion
    #region Progress Logic
    private void CalculateProgress()
    {
        UpdateProgress(ArchiveController.SharedController.Archive);
    }

    private void UpdateProgress(Archive archive)
    {
        if (archive == null)
        {
            return;
        }
        int count = 0;
        foreach (Sigil sigil in archive.SigilSession.InscribedSigils)
        {
            if (sigil != null && sigil.Level >= SigilsLevel)
            {
                count++;
            }
        }
        // Example: 3 qualifying sigils with WantedQuantity 5 give 0.6; 7 give 1.4, which the
        // Progress setter clamps to 1.
        Progress = (float) count/WantedQuantity;
    }
    #endregion
}
