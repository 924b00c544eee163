/*
 * Called through SendMessage by CharacterSceneComponent, this sets the character's transform as
 * the parent on the serialized TransformHierarchyFacade; it does nothing if either one is missing.
 */
using UnityEngine;

public class ParticleSystemSceneComponent : MonoBehaviour
{
	[SerializeField]
	TransformHierarchyFacade transformHierarchyFacade;

	public TransformHierarchyFacade TransformHierarchyFacade { get { return transformHierarchyFacade; } }

	public void SetupParentTransform(CharacterSceneComponent characterComponent)
	{
		if (characterComponent == null || TransformHierarchyFacade == null)
		{
			return;
		}
		TransformHierarchyFacade.ParentTransformFacade = characterComponent.transform;
	}
}
