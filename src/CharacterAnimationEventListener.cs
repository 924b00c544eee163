/*
 * Spawns prefabs for named events. Every configured entry whose EventName matches is instantiated
 * at its attachment transform's position and rotation and renamed to the prefab's name. When this
 * object has a CharacterSceneComponent, the spawned object is sent a SetupParentTransform message
 * carrying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimationEventListener : MonoBehaviour {
  [SerializeField]
  private List<CharacterAnimationEventListenerConfig> eventConfigs;

  public List<CharacterAnimationEventListenerConfig> EventConfigs {
    get {
      return eventConfigs;
    }
  }

  public void AnimationEventRaised(string eventName) {
    if (string.IsNullOrEmpty(eventName)) {
      return;
    }

    HandleEventRaised(eventName);
  }

  private void HandleEventRaised(string eventName) {
    List<CharacterAnimationEventListenerConfig> configs;
    // A null or empty name, or one that no config matches, spawns nothing; duplicate matching
    // entries each spawn their own copy.
    if ((configs = GetConfigs(eventName)).Count == 0) {
      return;
    }

    foreach (CharacterAnimationEventListenerConfig config in configs) {
      InstantiateGameObject(config);
    }
  }

  private List<CharacterAnimationEventListenerConfig> GetConfigs(string eventName) {
    List<CharacterAnimationEventListenerConfig> configs = new List<CharacterAnimationEventListenerConfig>();

    foreach (CharacterAnimationEventListenerConfig config in EventConfigs) {
      if (config.EventName.Equals(eventName)) {
        configs.Add(config);
      }
    }

    return configs;
  }

  private void InstantiateGameObject(CharacterAnimationEventListenerConfig config) {
    if (config == null || config.AttachmentTransform == null || config.Prefab == null) {
      return;
    }

    GameObject spawnedObject =
      Instantiate(config.Prefab, config.AttachmentTransform.position, config.AttachmentTransform.rotation) as GameObject;

    SetupGameObject(config.Prefab, spawnedObject);
  }

  private void SetupGameObject(GameObject prefab, GameObject obj) {
    if (obj == null) {
      return;
    }

    obj.name = prefab.name;

    CharacterSceneComponent characterComponent = GetComponent<CharacterSceneComponent>();
    if (characterComponent == null) {
      return;
    }

    // SendMessage calls SetupParentTransform on every script on the spawned object; the object
    // itself is not parented here.
    obj.SendMessage("SetupParentTransform", characterComponent);
  }
}
