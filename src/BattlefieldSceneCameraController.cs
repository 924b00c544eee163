using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene Camera Controller.
/// </summary>
public class BattlefieldSceneCameraController : MonoBehaviour {

  #region Variables

  [SerializeField]
  private BattlefieldSceneRoot sceneRoot = null;

  [SerializeField]
  private float horizontalFov;

  #endregion

  #region Accessors

  /// <summary>
  /// Gets the scene root.
  /// </summary>
  /// <value>The scene root.</value>
  public BattlefieldSceneRoot SceneRoot {
    get {
      return sceneRoot;
    }
  }

  public float HorizontalFov {
    get {
      return this.horizontalFov;
    }
  }

  #endregion

  #region Unity API

  /// <summary>
  /// Starts this instance. [Unity API]
  /// </summary>
  public void Start() {
    SetupSceneCameraFovs();
  }
  #endregion

  #region Helpers

  /// <summary>
  /// Sets the field of view of the scene cameras.
  /// </summary>
  private void SetupSceneCameraFovs() {
    List<Camera> cameras;
    if(SceneRoot == null || (cameras = SceneRoot.Cameras) == null) {
      return;
    }
    // This scales by the aspect ratio and does not convert through tangents. For example, 60
    // horizontal on 1920 by 1080 gives 33.75.
    float vFov = HorizontalFov * ((float)Screen.height / (float)Screen.width);
    foreach(Camera camera in cameras) {
      camera.fieldOfView = vFov;
    }
  }

  #endregion
}
