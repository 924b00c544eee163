/*
 * Serializable inspector entry that pairs an event name with a prefab and an attachment transform;
 * all three are set only through serialization and are read back through getters.
 */
using UnityEngine;

[System.Serializable]
public class CharacterAnimationEventListenerConfig {

  #region Variables
  [SerializeField]
  private string eventName;

  [SerializeField]
  private GameObject prefab;

  [SerializeField]
  private Transform attachmentTransform;
  #endregion

  #region Accessors
  public string EventName {
    get {
      return eventName;
    }
  }

  public GameObject Prefab {
    get {
      return prefab;
    }
  }

  public Transform AttachmentTransform {
    get {
      return attachmentTransform;
    }
  }
  #endregion
}
