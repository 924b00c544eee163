using UnityEngine;

/// <summary>
/// Sound effects config.
/// Allows us to config sound effects on different prefabs.
/// </summary>
[System.Serializable]
public class SoundEffectConfig {

  #region Variables
  /// <summary>
  /// Both fields are serialized strings set in the inspector. Nothing here checks that they are
  /// filled in.
  /// </summary>
  [SerializeField]
  private string soundToPlay;

  [SerializeField]
  private string clipName;
  #endregion

  #region Accessors
  public string SoundToPlay {
    get {
      return soundToPlay;
    }
  }

  public string ClipName {
    get {
      return clipName;
    }
  }
  #endregion
}
