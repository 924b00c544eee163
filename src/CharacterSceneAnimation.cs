/*
 * Holds inspector-set settings for one character animation: the ability traits it is tied to, the
 * animator trigger, optional projectile, accessory and extra prefabs with the transforms they
 * attach to, a target offset, a flag to override the default look-at transform, and a sound effect
 * name. Code can only read these values, and nothing here acts on them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSceneAnimation : MonoBehaviour {
  [SerializeField]
  private List<AbilityEffect.Trait> traits;

  public List<AbilityEffect.Trait> Traits {
    get {
      return traits;
    }
  }

  [SerializeField]
  private string animatorTriggerName;

  public string AnimatorTriggerName {
    get {
      return animatorTriggerName;
    }
  }

  [SerializeField]
  private ProjectileSceneComponent projectileComponent;

  /// <summary>
  /// Two properties add a Prefab suffix that their fields lack: this one returns
  /// projectileComponent, and AccessoryComponentPrefab returns accessoryComponent.
  /// </summary>
  public ProjectileSceneComponent ProjectileComponentPrefab {
    get {
      return projectileComponent;
    }
  }

  [SerializeField]
  private Transform projectileAttachmentTransform;

  public Transform ProjectileAttachmentTransform {
    get {
      return projectileAttachmentTransform;
    }
  }

  [SerializeField]
  private Vector3 targetOffset;

  public Vector3 TargetOffset {
    get {
      return targetOffset;
    }
  }

  [SerializeField]
  private AccessorySceneComponent accessoryComponent;

  public AccessorySceneComponent AccessoryComponentPrefab {
    get {
      return accessoryComponent;
    }
  }

  [SerializeField]
  private Transform accessoryAttachmentTransform;

  public Transform AccessoryAttachmentTransform {
    get {
      return accessoryAttachmentTransform;
    }
  }

  [SerializeField]
  private bool overrideDefaultLookAtTransform;

  public bool OverrideDefaultLookAtTransform {
    get {
      return overrideDefaultLookAtTransform;
    }
  }

  [SerializeField]
  private GameObject prefabToInstanciate;

  public GameObject PrefabToInstanciate {
    get {
      return prefabToInstanciate;
    }
  }

  [SerializeField]
  private Transform prefabAttachmentTransform;

  public Transform PrefabAttachmentTransform {
    get {
      return prefabAttachmentTransform;
    }
  }

  [SerializeField]
  private string soundEffect;

  public string SoundEffect {
    get {
      return soundEffect;
    }
  }
}
