/*
 * Describes one damage stage of a block: the toughness fraction it applies below, and the mesh and
 * material the block shows at that stage. Apply swaps both onto the block's mesh renderer.
 */
using UnityEngine;

public class BlockSceneDestructionConfig : MonoBehaviour {
  [SerializeField]
  private float relativeToughness; // relative to the block's toughness

  public float RelativeToughness {
    get {
      return relativeToughness;
    }
  }

  [SerializeField]
  private Material material;

  public Material Material {
    get {
      return material;
    }
  }

  [SerializeField]
  private int meshIndex;

  public int MeshIndex {
    get {
      return meshIndex;
    }
  }

  public void Apply(BlockSceneComponent blockComponent) {
    if (blockComponent == null || blockComponent.MeshRenderer.GetComponent<MeshFilter>() == null) {
      return;
    }

    // MeshIndex must be a valid index into the block's DestructionMeshes.
    blockComponent.MeshRenderer.GetComponent<MeshFilter>().mesh = blockComponent.DestructionMeshes[MeshIndex];
    blockComponent.MeshRenderer.material = Material;
  }
}
