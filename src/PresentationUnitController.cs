/*
 * Shows presentation units on one serialized block from the time it spawns until it is destroyed
 * or its gameplay starts. Awake subscribes to the block's three events and OnDestroy unsubscribes.
 * A spawn event instantiates the prefab at the block's pose, parents it to the block, plays its
 * sound and tracks it; the other two events destroy every tracked unit. Events reported for any
 * other block are ignored.
 */
using System.Collections.Generic;

using UnityEngine;

public class PresentationUnitController : MonoBehaviour
{
	[SerializeField]
	BlockSceneComponent blockComponent;

	[SerializeField]
	PresentationUnitSceneComponent presentationUnitPrefab;

	List<PresentationUnitSceneComponent> presentationUnits;

	public BlockSceneComponent BlockComponent { get { return blockComponent; } }
	public PresentationUnitSceneComponent PresentationUnitPrefab { get { return presentationUnitPrefab; } }
	public List<PresentationUnitSceneComponent> PresentationUnits { get { return presentationUnits ?? (presentationUnits = new List<PresentationUnitSceneComponent>()); } }

	public void Awake()
	{
		BeginListeningToBlockComponentEvent();
	}
	
	public void OnDestroy()
	{
		// Units are destroyed before unsubscribing, so none outlive this controller.
		DestroyPresentationUnits();
		EndListeningToBlockComponentEvent();
	}

	void BeginListeningToBlockComponentEvent()
	{
		if (BlockComponent == null) {
			return;
		}
		BlockComponent.BlockSpawned += BlockWasSpawned;
		BlockComponent.BlockDestroyed += BlockWasDestroyed;
		BlockComponent.BlockGameplayStarted += BlockGameplayDidStart;
	}

	void EndListeningToBlockComponentEvent()
	{
		if (BlockComponent == null) {
			return;
		}
		BlockComponent.BlockSpawned -= BlockWasSpawned;
		BlockComponent.BlockDestroyed -= BlockWasDestroyed;
		BlockComponent.BlockGameplayStarted -= BlockGameplayDidStart;
	}

	void BlockWasSpawned (BlockSceneComponent blockComponent)
	{
		// The != test is Unity's object comparison, so only the configured block's own events
		// pass.
		if (blockComponent == null || BlockComponent == null || BlockComponent != blockComponent) {
			return;
		}
		SpawnPresentationUnitIfNeeded (blockComponent);
	}

	void BlockWasDestroyed (BlockSceneComponent blockComponent)
	{
		if (blockComponent == null || BlockComponent == null || BlockComponent != blockComponent) {
			return;
		}
		DestroyPresentationUnits();
	}

	void DestroyPresentationUnits ()
	{
		if (PresentationUnits == null || PresentationUnits.Count == 0)
		{
			return;
		}
		foreach (var presentationUnit in PresentationUnits)
		{
			// Destroy is deferred to the end of the frame, so iterating the list while destroying
			// is fine; the list is cleared afterwards.
			Destroy(presentationUnit.gameObject);
		}
		PresentationUnits.Clear();
	}

	void SpawnPresentationUnitIfNeeded (BlockSceneComponent blockComponent)
	{
		if (PresentationUnitPrefab == null || blockComponent.Block == null) {
			return;
		}
		// Each spawn event adds one more unit without removing earlier ones.
		var presentationUnit = Instantiate (PresentationUnitPrefab, blockComponent.transform.position, blockComponent.transform.rotation) as PresentationUnitSceneComponent;
		if (presentationUnit == null){
			return;
		}
		presentationUnit.name = PresentationUnitPrefab.name;
		// Parented after being placed at the block's world pose, so the unit keeps that pose and
		// then follows the block.
		presentationUnit.transform.parent = blockComponent.transform;
		presentationUnit.PlaySoundEffect();
		PresentationUnits.Add (presentationUnit);
	}

	void BlockGameplayDidStart(BlockSceneComponent blockComponent)
	{
		if (blockComponent == null || BlockComponent == null || BlockComponent != blockComponent) {
			return;
		}
		DestroyPresentationUnits();
	}
}
