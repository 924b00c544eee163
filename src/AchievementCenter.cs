/*
 * Acts as a lazily loaded default hub for the achievement controllers found under its game object.
 * On Awake it subscribes to each controller's ProgressUpdated and Completed events and re-raises
 * them as its own events with itself as the sender, so listeners need one subscription instead of
 * one per achievement. The default instance is loaded from a prefab on first access to
 * DefaultCenter, and once that instance is destroyed further loading is blocked.
 */
using UnityEngine;

public class AchievementCenter : MonoBehaviour
{
    public const string PrefabName = "AchievementCenter";
    public static AchievementCenter defaultCenter;
    private static bool instanceCreationDisabled;
    private ChildComponentList<AchievementController> achievements;
    public event System.Action<AchievementCenter, AchievementController> AchievementProgressUpdated;

    public event System.Action<AchievementCenter, AchievementController> AchievementCompleted;
    #region Default Center
    public static AchievementCenter DefaultCenter
    {
        get
        {
            LoadDefaultCenter();
            return defaultCenter;
        }
    }

    public static void LoadDefaultCenter()
    {
        if (!DefaultCenterCreated && !instanceCreationDisabled)
        {
            defaultCenter = SingletonUtility.LoadSingleton<AchievementCenter>(PrefabName);
        }
    }

    public static bool DefaultCenterCreated
    {
        get { return defaultCenter != null; }
    }

    private void DisableInstanceCreationIfNeeded()
    {
        // Destroying the default center sets the flag, so later DefaultCenter reads no longer load
        // a new one; destroying any other instance clears the flag again.
        instanceCreationDisabled = (this == defaultCenter);
    }
    #endregion
    #region Achievements
    public ChildComponentList<AchievementController> Achievements
    {
        get
        {
            if (achievements == null)
            {
                achievements = new ChildComponentList<AchievementController>(gameObject, true);
            }
            return achievements;
        }
    }
    #endregion
    #region Unity Methods
    public void Awake()
    {
        // Only controllers present when Awake runs are subscribed; ones added afterwards are never
        // relayed.
        BeginListeningToAchievementEvents();
    }

    public void OnDestroy()
    {
        DisableInstanceCreationIfNeeded();
    }
    #endregion
    #region Events
    private void BeginListeningToAchievementEvents()
    {
        if (Achievements == null)
        {
            return;
        }
        foreach (var achievement in Achievements)
        {
            achievement.ProgressUpdated += AchievementProgressDidUpdate;
            achievement.Completed += AchievementDidComplete;
        }
    }

    public void AchievementProgressDidUpdate(AchievementController achievement)
    {
        EventUtilities.Notify(AchievementProgressUpdated, this, achievement);
    }

    public void AchievementDidComplete(AchievementController achievement)
    {
        EventUtilities.Notify(AchievementCompleted, this, achievement);
    }
    #endregion
}
