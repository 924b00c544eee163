/*
 * Sets progress to the highest mastery level among unlocked block entries divided by
 * WantedMasteryLevel. It computes this once in Awake from the shared archive and again whenever
 * the archive's block entries change.
 */
using UnityEngine;

public class MasteryLevelAchievementController : AchievementController
{
    [SerializeField] private int wantedMasteryLevel;
    #region Properties
    public int WantedMasteryLevel
    {
        get { return wantedMasteryLevel; }
    }
    #endregion
    #region Unity Methods
    private void Awake()
    {
        CalculateProgress();
        ArchiveController.SharedController.Archive.BlockEntriesChanged += UpdateProgress;
    }

    private void OnDestroy()
    {
        if (ArchiveController.IsSharedControllerCreated)
        {
            ArchiveController.SharedController.Archive.BlockEntriesChanged -= UpdateProgress;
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
        int maxLevel = 0;
        foreach (BlockArchiveEntry blockEntry in archive.BlockEntries.Values)
        {
            // Locked entries are ignored whatever their level; with no unlocked entry the maximum
            // stays 0.
            if (blockEntry.Unlocked && blockEntry.MasteryLevel > maxLevel)
            {
                maxLevel = blockEntry.MasteryLevel;
            }
        }
        // Example: unlocked levels 2 and 4 plus a locked 9, with WantedMasteryLevel 8, give 4 / 8
        // = 0.5.
        Progress = (float) maxLevel/WantedMasteryLevel;
    }
    #endregion
}
