/*
 * Derives progress from the player account's level, once in Awake and again on each LevelChanged
 * event of the shared account.
 */
using UnityEngine;

public class RookieAchievementController : AchievementController
{
    #region Unity Methods
    private void Awake()
    {
        CalculateProgress();
        PlayerAccountController.SharedController.Account.LevelChanged += UpdateProgress;
    }

    private void OnDestroy()
    {
        if (PlayerAccountController.IsSharedControllerCreated)
        {
            PlayerAccountController.SharedController.Account.LevelChanged -= UpdateProgress;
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
        PlayerAccount.AccountLevel accountLevel = account.Level;
        // The level's integer value is divided by 6: a value of 3 gives 0.5, and 6 or more reaches
        // completion after clamping.
        Progress = (int) accountLevel/6f;
    }
    #endregion
}
