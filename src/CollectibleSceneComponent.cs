/*
 * Represents one Collectible in the scene. Assigning Collectible moves the Dismissed subscription
 * from the old actor to the new one. When that actor is dismissed, the component leaves its
 * NeutralZoneSceneComponent list and destroys its GameObject. It also keeps its entry in the
 * shared actor-to-transform map in step with its own transform.
 */
using System;

using UnityEngine;

public class CollectibleSceneComponent : ActorSceneComponent
{
	[SerializeField]
	private Transform targetTransform;

	Collectible collectible;
	NeutralZoneSceneComponent neutralZoneComponent;

	public override Transform GetTargetTransform()
	{
		// The "!=" test uses Unity's overloaded null, so an unassigned or destroyed transform
		// falls back to the component's own transform.
		return targetTransform != null ? targetTransform : transform;
	}

	public Collectible Collectible {
		get { return collectible; }
		set {
			EndListeningToCollectibleEvents ();
			collectible = value;
			BeginListeningToCollectibleEvents ();
		}
	}

	public NeutralZoneSceneComponent NeutralZoneComponent {
		get { return neutralZoneComponent; }
		set { neutralZoneComponent = value; }
	}

	void BeginListeningToCollectibleEvents()
	{
		if (Collectible == null) {
			return;
		}
		Collectible.Dismissed += CollectibleDismissed;
	}

	public void CollectibleDismissed(Actor actor)
	{
		// Dismissals from another actor are ignored, and so is a dismissal when no zone is set;
		// the object then stays in the scene.
		if (!IsActorValid(actor) || NeutralZoneComponent == null) {
			return;
		}
		// The zone only forgets the component here; the Destroy call below removes the object.
		NeutralZoneComponent.RemoveActorComponent (this);
		Destroy (gameObject);
	}

	bool IsActorValid(Actor actor)
	{
		return actor != null && actor.Equals(Collectible);
	}

	void EndListeningToCollectibleEvents()
	{
		if (Collectible == null) {
			return;
		}
		Collectible.Dismissed -= CollectibleDismissed;
	}

	public override void RemoveFromTransforms ()
	{
		base.RemoveFromTransforms ();
		// Removes this collectible's entry after the base class has done its own removal.
		if (TransformsForActor != null && Collectible != null) {
			TransformsForActor.Remove (Collectible);
		}
	}

	public override void AddToTransforms ()
	{
		base.AddToTransforms ();
		if (TransformsForActor != null && Collectible != null) {
			// The indexer adds the entry or overwrites an earlier transform for the same
			// collectible.
			TransformsForActor[Collectible] = transform;
		}
	}
}
