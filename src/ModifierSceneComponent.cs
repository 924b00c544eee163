/*
 * Prepares a modifier's visual when SetupModifier is called: it shifts the offset transform,
 * optionally turns it toward the actor, and fires its animator trigger, in that order. Each step
 * checks its own serialized settings and is skipped when they are missing.
 */
using System;

using UnityEngine;

[RequireComponent(typeof(TransformHierarchyFacade))]
public class ModifierSceneComponent : MonoBehaviour
{
	TransformHierarchyFacade transformHierarchyFacade;

	[SerializeField]
	string modifierAnimation;
	
	[SerializeField]
	Animator modifierAnimator;
	
	[SerializeField]
	string animatorTriggerName;
	
	[SerializeField]
	bool lookAtTarget;
	
	[SerializeField]
	Transform offsetTransform;
	
	[SerializeField]
	Vector3 positionOffset;


	public TransformHierarchyFacade TransformHierarchyFacade { get { return transformHierarchyFacade ?? (transformHierarchyFacade = GetComponent<TransformHierarchyFacade>()); } }
	public string ModifierAnimation { get { return modifierAnimation; } set { modifierAnimation = value; } }
	public Animator ModifierAnimator { get { return modifierAnimator; } }
	public string AnimatorTriggerName { get { return animatorTriggerName; } }
	public bool LookAtTarget { get { return lookAtTarget; } }
	public Transform OffsetTransform { get { return offsetTransform; } }
	public Vector3 PositionOffset { get { return positionOffset; } }


	public void SetupModifier(ModifierContext modifierContext, Transform actorSceneTransform)
	{
		// The offset is applied before LookAt, so the rotation is taken from the shifted position.
		SetOffsetIfNeeded();
		LookAtTargetIfNeeded(actorSceneTransform);
		AnimateModifierIfNeeded();
	}

	void SetOffsetIfNeeded()
	{
		// The compare with Vector3.zero is exact, so any nonzero component applies the offset.
		if (PositionOffset.Equals(Vector3.zero) || OffsetTransform == null)
		{
			return;
		}

		// The offset is added, not assigned: with an offset of (0,1,0), a local position of
		// (0,0,0) becomes (0,1,0), and a second setup makes it (0,2,0).
		OffsetTransform.localPosition += PositionOffset;
	}

	void LookAtTargetIfNeeded(Transform actorSceneTransform)
	{
		if (!LookAtTarget)
		{
			return;
		}
		// Turns the offset transform, not this object, toward the actor's world position.
		OffsetTransform.LookAt(actorSceneTransform);
	}

	void AnimateModifierIfNeeded()
	{
		// A missing animator or an empty trigger name skips the animation.
		if (ModifierAnimator == null || string.IsNullOrEmpty(AnimatorTriggerName))
		{
			return;
		}
		ModifierAnimator.SetTrigger(AnimatorTriggerName);
	}
}
