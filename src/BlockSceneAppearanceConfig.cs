/*
 * Picks the material for a unit's skinned mesh renderers based on which unit prefab the unit came
 * from, and holds the destruction-config container that BlockSceneComponent reads for this
 * appearance. Both Apply overloads do nothing unless NormalUnit and NormalUnitMaterial are set.
 * The battlefield overload chooses between the normal and special material by prefab, and the
 * presentation overload always uses the normal material.
 */
using UnityEngine;

public class BlockSceneAppearanceConfig : MonoBehaviour {
  [SerializeField]
  private GameObject destructionConfigsContainer;

  [SerializeField]
  private Material normalUnitMaterial;

  [SerializeField]
  private Material specialUnitMaterial;

  [SerializeField]
  private Unit normalUnit;

  [SerializeField]
  private Unit specialUnit;

  public GameObject DestructionConfigsContainer {
    get {
      return destructionConfigsContainer;
    }
  }

  public Material NormalUnitMaterial {
    get {
      return normalUnitMaterial;
    }
  }

  public Material SpecialUnitMaterial {
    get {
      return specialUnitMaterial;
    }
  }

  public Unit NormalUnit {
    get {
      return normalUnit;
    }
  }

  public Unit SpecialUnit {
    get {
      return specialUnit;
    }
  }

  /// <summary>
  /// Renderers are gathered only under the first character component, so CharacterComponents needs
  /// at least one entry. A unit whose prefab matches neither NormalUnit nor a fully assigned
  /// special pair keeps its current materials.
  /// </summary>
  public void Apply(UnitSceneComponent unitComponent) {
    if (unitComponent == null || NormalUnit == null || NormalUnitMaterial == null) {
      return;
    }

    ChildComponentList<SkinnedMeshRenderer> childRenderers =
      new ChildComponentList<SkinnedMeshRenderer>(unitComponent.CharacterComponents[0].gameObject, true);

    Material materialOverride = null;
    if (unitComponent.Unit.Prefab.Equals(NormalUnit)) {
      materialOverride = NormalUnitMaterial;
    } else if (SpecialUnit != null && SpecialUnitMaterial != null && unitComponent.Unit.Prefab.Equals(SpecialUnit)) {
      materialOverride = SpecialUnitMaterial;
    }

    if (materialOverride == null) {
      return;
    }

    foreach (SkinnedMeshRenderer renderer in childRenderers) {
      renderer.material = materialOverride;
    }
  }

  public void Apply(PresentationUnitSceneComponent unitComponent) {
    if (unitComponent == null || NormalUnit == null || NormalUnitMaterial == null) {
      return;
    }

    ChildComponentList<SkinnedMeshRenderer> childRenderers =
      new ChildComponentList<SkinnedMeshRenderer>(unitComponent.gameObject, false);

    foreach (SkinnedMeshRenderer renderer in childRenderers) {
      renderer.material = NormalUnitMaterial;
    }
  }
}
