/*
 * Sets progress to the number of won or completed matches in one match category divided by
 * WantedQuantity, with CheckWon choosing which count. It computes this once in Awake and again on
 * every MatchesStatisticsChanged event of the shared player account.
 */
using UnityEngine;

public class MatchesStatisticsAchievementController : AchievementController
{
    [SerializeField] private MatchConfig.MatchCategory category;
    [SerializeField] private int wantedQuantity;
    [SerializeField] private bool checkWon;

    #region Properties

    public MatchConfig.MatchCategory Category
    {
        get { return category; }
    }

    public int WantedQuantity
    {
        get { return wantedQuantity; }
    }

    public bool CheckWon
    {
        get { return checkWon; }
    }
    #endregion
    #region Unity Methods
    private void Awake()
    {
        CalculateProgress();
        PlayerAccountController.SharedController.Account.MatchesStatisticsChanged += UpdateProgress;
    }

    private void OnDestroy()
    {
        if (PlayerAccountController.IsSharedControllerCreated)
        {
            PlayerAccountController.SharedController.Account.MatchesStatisticsChanged -= UpdateProgress;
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
        int matches;
        if (CheckWon)
        {
            // The count is read from the shared controller's account rather than the account
            // passed in; the argument only serves the null check.
            matches = PlayerAccountController.SharedController.Account.WonMatches[category];
        }
        else
        {
            matches = PlayerAccountController.SharedController.Account.CompletedMatches[category];
        }
        // Example: with CheckWon set, 3 won matches in the category and WantedQuantity 10 give
        // 0.3.
        Progress = (float) matches/WantedQuantity;
    }
    #endregion
}
