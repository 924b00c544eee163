/*
 * On Start, instantiates one background prefab under the scene root's environment node and places
 * it at that node's origin. Story matches take the prefab from their StoryMatchConfig, and other
 * matches pick one at random from the scene root's background list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene Background Controller.
/// </summary>
public class BattlefieldSceneBackgroundController : MonoBehaviour {

  #region Variables

  [SerializeField]
  private BattlefieldSceneRoot sceneRoot = null;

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

  #endregion

  #region Unity API

  /// <summary>
  /// Starts this instance. [Unity API]
  /// </summary>
  public void Start() {
    SetupSceneBackground();
  }

  #endregion

  #region Helpers

  /// <summary>
  /// Setups the scene background.
  /// </summary>
  private void SetupSceneBackground() {
    int prefabCount;
    List<GameObject> prefabs;
    // Exits with no background if the scene root is missing or its prefab list is null or empty;
    // this check runs before the story branch, so story matches also need a non-empty list.
    if(SceneRoot == null || (prefabs = SceneRoot.BackgroundGameObjectsPrefabs) == null || (prefabCount = prefabs.Count) <= 0) {
      return;
    }
    GameObject backgorundObject = null;
    MatchConfig matchConfig = MatchController.SharedController.MatchConfig;
    // The match category chooses the source: story matches use their configured BackgroundPrefab
    // and ignore the list.
    if(matchConfig.Category == MatchConfig.MatchCategory.Story) {
      StoryMatchConfig storyConfig = matchConfig as StoryMatchConfig;
      backgorundObject = (GameObject)Instantiate(storyConfig.BackgroundPrefab);
    } else {
      // The integer Random.Range excludes its upper bound, so with 3 prefabs the index is 0, 1 or
      // 2.
      int backgroundIndex = Random.Range(0, prefabCount);
      backgorundObject = (GameObject)Instantiate(prefabs[backgroundIndex]);
    }
    // Setting transform.parent keeps the world pose, so the local position and rotation are reset
    // afterwards to put the background exactly at the environment root's origin.
    backgorundObject.transform.parent = SceneRoot.EnvironmentRoot.transform;
    backgorundObject.transform.localPosition = Vector3.zero;
    backgorundObject.transform.localRotation = Quaternion.identity;
  }

  #endregion
}
