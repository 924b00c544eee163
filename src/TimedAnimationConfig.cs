using UnityEngine;

/// <summary>
/// Timed animation config.
/// Delay: How long until we play the trigger.
/// TriggerName: Name of the trigger to play with our animator after the delay.
/// </summary>
[System.Serializable]
public class TimedAnimationConfig {

  #region Variables
  /// <summary>
  /// The delay is the time before the trigger fires. No unit is set here, and no range check is
  /// made.
  /// </summary>
  [SerializeField]
  private float delay;

  [SerializeField]
  private string triggerName;
  #endregion

  #region Accessors
  public float Delay {
    get {
      return delay;
    }
  }

  public string TriggerName {
    get {
      return triggerName;
    }
  }
  #endregion
}
