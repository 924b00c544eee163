/*
 * Holds one achievement's progress as a fraction from 0 to 1. It raises ProgressUpdated on every
 * assignment and Completed on the first assignment that reaches 1, both only while IsRunning is
 * true; subclasses compute the fraction and assign Progress.
 */
using System;
using UnityEngine;

public class AchievementController : MonoBehaviour
{
    public const float CompletedProgress = 1f;
    [SerializeField] private string googlePlayIdentifier;
    private float progress;
    public event Action<AchievementController> ProgressUpdated;
    public event Action<AchievementController> Completed;

    #region Settings
    public string GooglePlayIdentifier
    {
        get { return googlePlayIdentifier; }
    }
    #endregion
    #region Progress
    public float Progress
    {
        get { return progress; }
        set
        {
            bool wasCompleted = IsCompleted;
            progress = Mathf.Clamp01(value);
            if (IsRunning)
            {
                EventUtilities.Notify(ProgressUpdated, this);
            }
            // Example: progress 0.8 set to 1.3 clamps to 1 and raises both events; setting 1 again
            // raises only ProgressUpdated.
            if (IsCompleted && !wasCompleted && IsRunning)
            {
                EventUtilities.Notify(Completed, this);
            }
        }
    }

    public bool IsCompleted
    {
        get { return Progress >= CompletedProgress; }
    }
    #endregion
    #region States
    public virtual bool IsRunning
    {
        get { return true; }
    }
    #endregion
}
