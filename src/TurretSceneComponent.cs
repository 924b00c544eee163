/*
 * Builds and maintains a vertical stack of block scene objects that mirrors a Turret's
 * SortedBlocks. Each block is cloned from its scene config, parented to this transform and placed
 * BlockHeight times its index up the local Y axis, so the order of BlockComponents follows the
 * sort order. Assigning Turret walks the sorted blocks, destroys a piece holding the wrong block
 * and appends pieces for slots not yet filled. Colors and the actor-to-transform map are pushed to
 * every piece whenever they change. Removing a piece only flags the stack, and the next Update
 * moves the remaining pieces to their new slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TurretSceneComponent : MonoBehaviour {
	/// <summary>
	/// Raised after a new piece has been added to BlockComponents and fully configured.
	/// </summary>
	public event Action<TurretSceneComponent, BlockSceneComponent> BlockComponentAdded;

	[SerializeField]
	private Transform unitLookAtTransform;
	[SerializeField]
	private float blockHeight;
	private Turret turret;
	private List<BlockSceneComponent> blockComponents;
	/// <summary>
	/// Shared by every piece; replacing it first clears the old map from all pieces.
	/// </summary>
	private Dictionary<Actor, Transform> transformsForActor;
	private Color positiveColor;
	private Color negativeColor;
	/// <summary>
	/// Set on removal and cleared by the next Update, so several removals in one frame cause a
	/// single reposition pass.
	/// </summary>
	private bool blocksNeedReposition;

	public Transform UnitLookAtTransform {
		get {
			return unitLookAtTransform;
		}
	}

	public float BlockHeight {
		get {
			return blockHeight;
		}
	}

	public Turret Turret {
		get {
			return turret;
		}
		set {
			turret = value;
			UpdateTurretComponent();
		}
	}

	public List<BlockSceneComponent> BlockComponents {
		get {
			// Created on first use so callers never see null.
			return blockComponents ?? (blockComponents = new List<BlockSceneComponent>());
		}
	}

	public Dictionary<Actor, Transform> TransformsForActor {
		get {
			return transformsForActor;
		}
		set {
			// Order matters: pieces are detached from the old map before the new one is stored and
			// handed out.
			RemoveBlocksFromTransforms();
			transformsForActor = value;
			AddBlocksToTransforms();
		}
	}

	public Color PositiveColor {
		get {
			return positiveColor;
		}
		set {
			positiveColor = value;
			SetupBlocksColors();
		}
	}

	void SetupBlocksColors() {
		foreach (var blockComponent in BlockComponents) {
			SetupBlockColors(blockComponent);
		}
	}

	void SetupBlockColors(BlockSceneComponent blockComponent) {
		if (blockComponent == null) {
			return;
		}
		blockComponent.PositiveColor = PositiveColor;
		blockComponent.NegativeColor = NegativeColor;
	}

	public Color NegativeColor {
		get {
			return negativeColor;
		}
		set {
			negativeColor = value;
			SetupBlocksColors();
		}
	}

	public void Update() {
		RepositionBlocksIfNeeded();
	}

	void RepositionBlocksIfNeeded() {
		if (!blocksNeedReposition) {
			return;
		}
		RepositionBlocks();
		blocksNeedReposition = false;
	}

	public void TeardownTurretComponent() {
		foreach (var blockComponent in BlockComponents) {
			if (blockComponent == null) {
				continue;
			}
			// The piece is unlinked from its block and unparented first, because Destroy only
			// takes effect at the end of the frame.
			blockComponent.Block = null;
			blockComponent.transform.parent = null;
			Destroy(blockComponent.gameObject);
		}
		BlockComponents.Clear();
	}

	public void SetupTurretComponent() {
		if (Turret == null) {
			return;
		}
		foreach (var block in Turret.SortedBlocks) {
			SetupBlockComponent(block);
		}
	}

	public void UpdateTurretComponent() {
		if (Turret == null) {
			return;
		}
		// The index pairs each sorted block with the piece in the same slot.
		for (var i = 0; i < Turret.SortedBlocks.Count; i++) {
			var block = Turret.SortedBlocks[i];
			UpdateBlockComponent(block, i);
		}
	}

	void UpdateBlockComponent(Block block, int index) {
		if (block == null) {
			return;
		}
		RemoveBlockIfNeeded(block, index);
		AddBlockIfNeeded(block, index);
	}

	void RemoveBlockIfNeeded(Block block, int index) {
		// Skips while there are fewer pieces than blocks: with 3 blocks and 2 pieces nothing is
		// removed, but with 3 and 3 a piece at index 1 holding another block is destroyed,
		// shifting later pieces down one slot.
		if (BlockComponents.Count < Turret.SortedBlocks.Count || BlockComponents[index] == null || BlockComponents[index].Block == block) {
			return;
		}
		RemoveBlock(BlockComponents[index]);
	}

	void RemoveBlock(BlockSceneComponent blockComponent) {
		if (BlockComponents == null || blockComponent == null || !BlockComponents.Contains(blockComponent)) {
			return;
		}
		var componentIndex = BlockComponents.IndexOf(blockComponent);
		BlockComponents[componentIndex].Block = null;
		BlockComponents[componentIndex].transform.parent = null;
		Destroy(BlockComponents[componentIndex].gameObject);
		// Destroy does not touch the list, so the entry must be removed here as well.
		BlockComponents.Remove(BlockComponents[componentIndex]);
	}

	void AddBlockIfNeeded(Block block, int index) {
		// Only a block with no piece in its slot yet gets one, appended at the end.
		if (BlockComponents.Count <= index) {
			SetupBlockComponent(block);
		}
	}

	void SetupBlockComponent(Block block) {
		if (block == null) {
			return;
		}
		var sceneConfig = BattlefieldBlocksSceneConfig.SharedConfig;
		var blockConfig = sceneConfig.GetConfig(block);
		if (blockConfig == null) {
			return;
		}
		var clone = Instantiate(blockConfig.ElementComponent.gameObject) as GameObject;
		if (clone == null) {
			return;
		}
		// The new piece goes on top: with 4 pieces already, it is named "4 " plus the prefab name
		// and sits 4 × BlockHeight up.
		var blockIndex = BlockComponents.Count;
		clone.name = string.Concat(blockIndex, " ", blockConfig.ElementComponent.name);
		clone.transform.parent = this.transform;
		SetupBlockComponent(clone.GetComponent<BlockSceneComponent>(), block, blockIndex);
	}

	void SetupBlockComponent(BlockSceneComponent blockComponent, Block block, int blockIndex) {
		if (blockComponent == null) {
			return;
		}
		// Added before the rest of the setup, so handlers of BlockComponentAdded already find it
		// in the list.
		BlockComponents.Add(blockComponent);
		var blockTransform = blockComponent.transform;
		blockTransform.localPosition = GetBlockPosition(blockIndex);
		blockTransform.localRotation = Quaternion.identity;
		blockComponent.TurretComponent = this;
		blockComponent.TransformsForActor = TransformsForActor;
		blockComponent.Block = block;
		EventUtilities.Notify(BlockComponentAdded, this, blockComponent);
	}

	private Vector3 GetBlockPosition(int blockIndex) {
		// Local offset only; with a BlockHeight of 0.5, index 3 gives (0, 1.5, 0).
		return new Vector3(0, BlockHeight * blockIndex, 0);
	}

	/// <summary>
	/// Does not destroy the piece or clear its Block; it only detaches the map, drops the piece
	/// from the list and schedules repositioning.
	/// </summary>
	public void RemoveBlockComponent(BlockSceneComponent blockComponent) {
		if (blockComponent == null || !BlockComponents.Contains(blockComponent)) {
			return;
		}
		blockComponent.TransformsForActor = null;
		BlockComponents.Remove(blockComponent);
		SetBlocksNeedReposition();
	}

	private void SetBlocksNeedReposition() {
		blocksNeedReposition = true;
	}
	
	private void RepositionBlocks() {
		foreach (var blockComponent in BlockComponents) {
			RepositionBlock(blockComponent);
		}
	}

	private void RepositionBlock(BlockSceneComponent blockComponent) {
		MovementController movementController;
		if (Turret == null || blockComponent == null || (movementController = blockComponent.MovementController) == null) {
			return;
		}
		// The target slot comes from the block's place in SortedBlocks rather than from the list,
		// and it is converted to world space for the controller.
		var index = Turret.SortedBlocks.IndexOf(blockComponent.Block);
		var position = transform.TransformPoint(GetBlockPosition(index));
		// The piece is not placed directly; its controller is given this point as its destination
		// and then started.
		movementController.ToTransform.position = position;
		movementController.BeginMoving();
	}

	void RemoveBlocksFromTransforms() {
		foreach (var blockComponent in BlockComponents) {
			blockComponent.TransformsForActor = null;
		}
	}

	void AddBlocksToTransforms() {
		foreach (var blockComponent in BlockComponents) {
			blockComponent.TransformsForActor = TransformsForActor;
		}
	}
}
