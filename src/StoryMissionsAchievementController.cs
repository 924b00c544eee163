/*
 * Sets progress to the fraction of a serialized list of story missions that the player account
 * marks as completed. It recomputes this in Awake and on each StoryMissionsEntriesChanged event of
 * the shared account.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryMissionsAchievementController : AchievementController
{
    [SerializeField] private List<string> storyMissionIdentifiers;

    #region Properties
    public List<string> StoryMissionIdentifiers
    {
        get { return storyMissionIdentifiers; }
    }
    #endregion
    #region Unity Methods
    private void Awake()
    {
        CalculateProgress();
        PlayerAccountController.SharedController.Account.StoryMissionsEntriesChanged += UpdateProgress;
    }

    private void OnDestroy()
    {
        if (PlayerAccountController.IsSharedControllerCreated)
        {
            PlayerAccountController.SharedController.Account.StoryMissionsEntriesChanged -= UpdateProgress;
        }
    }
    #endregion
    #region Progress Logic
    private void CalculateProgress()
    {
        UpdateProgress(PlayerAccountController.SharedController.Account);
    }

    private void UpdateProgress(PlayerAccount account)
    {
        if (account == null)
        {
            return;
        }
        int completedMissions = 0;
        foreach (string missionIdentifier in StoryMissionIdentifiers)
        {
            StoryMissionsController storyMissionsController = StoryMissionsController.SharedController;
            // Each identifier is resolved to a mission item through the shared
            // StoryMissionsController, and that item's entry is then read from the shared account,
            // not from the argument.
            StoryMissionItem missionItem = storyMissionsController.GetStoryMissionItem(missionIdentifier);
            StoryMissionEntry missionEntry =
                PlayerAccountController.SharedController.Account.GetStoryMissionEntry(missionItem);
            if (missionEntry.Completed)
            {
                completedMissions++;
            }
        }
        // Example: 4 listed missions with 2 completed give 0.5; a repeated identifier is counted
        // once per listing.
        Progress = (float) completedMissions/StoryMissionIdentifiers.Count;
    }
    #endregion
}
