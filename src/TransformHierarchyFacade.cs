using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes this object follow a parent transform with smoothing, keeping the offset it had from that
/// parent when Awake ran or the parent was last assigned.
/// </summary>
public class TransformHierarchyFacade : MonoBehaviour
{
    #region Editor Fields
    [SerializeField]
    private Transform parentTransformFacade;

    [SerializeField]
    private bool ignoreParentPosition;

    [SerializeField]
    private bool ignoreParentRotation;

    [SerializeField]
    private float interpolationFactor;

    [SerializeField]
    private List<ComponentDelegate> targets;
    #endregion

    #region Properties
    public Transform ParentTransformFacade
    {
        get { return parentTransformFacade; }
        set
        {
            // Assigning a new parent recaptures the offsets from the current pose, so the object
            // does not jump toward the old offset.
            parentTransformFacade = value;
            // evaluate relative position and rotation
            SetupRelativeTransformData();
        }
    }

    public bool IgnoreParentPosition { get { return ignoreParentPosition; } }

    public bool IgnoreParentRotation { get { return ignoreParentRotation; } }

    public float InterpolationFactor { get { return interpolationFactor; } }

    public List<ComponentDelegate> Targets { get { return targets; } }
    #endregion

    #region Private Members
    private Vector3 relativePosition;

    private Quaternion relativeRotation;
    #endregion

    #region Monobehaviour
    public void Awake ()
    {
        SetupRelativeTransformData();
    }

    private void SetupRelativeTransformData ()
    {
        if (ParentTransformFacade == null)
        {
            return;
        }

        relativePosition = ParentTransformFacade.InverseTransformPoint(transform.position);
        // The stored rotation is left-multiplied by the parent's inverse, and
        // UpdateRelativeTransform reapplies it as parent.rotation * relativeRotation, so both
        // places must keep this operand order.
        relativeRotation = Quaternion.Inverse(ParentTransformFacade.rotation) * transform.rotation;
    }

    public void LateUpdate ()
    {
        // Targets are notified only after the transform has been moved for this frame.
        UpdateRelativeTransform();

        foreach (ComponentDelegate target in Targets)
        {
            target.SendMessage(SendMessageOptions.DontRequireReceiver);
        }
    }

    private void UpdateRelativeTransform ()
    {
        if (ParentTransformFacade == null)
        {
            return;
        }

        // Scales the configured factor to a 30 fps baseline and clamps it to 0.1..0.9. Example:
        // factor 0.5 at 60 fps (deltaTime 0.0167) gives about 0.99, clamped to 0.9; at 30 fps it
        // gives about 0.5.
        float lerpFactor = Mathf.Clamp(InterpolationFactor * 0.033f/Time.deltaTime, 0.1f, 0.9f);

        if (!IgnoreParentPosition)
        {
            // calculate absolute position from parent's relative position
            Vector3 newTransformPosition = ParentTransformFacade.TransformPoint(relativePosition);

            // move actual transform to smoothly follow relative position
            transform.position = Vector3.Lerp(newTransformPosition, transform.position, lerpFactor);
        }

        if (!IgnoreParentRotation)
        {
            // calculate the absolute rotation from the parent's relative rotation
            Quaternion newTransformRotation = ParentTransformFacade.rotation * relativeRotation;

            // turn the actual transform to smoothly track the relative rotation
            transform.rotation = Quaternion.Slerp(newTransformRotation, transform.rotation, lerpFactor);
        }
    }
    #endregion
}
