/*
 * Logs the world-space distance from this object to a serialized target transform each time the
 * component is enabled.
 */
using UnityEngine;

public class TransformDistanceChecker : MonoBehaviour {

    [SerializeField]
    private Transform targetTransform;

    #region Public Accessors
    public Transform TargetTransform
    {
        get { return targetTransform; }
    }
    #endregion

    public void OnEnable()
    {
        // With no target assigned, enabling logs nothing.
        if (TargetTransform == null)
            return;
        Debug.Log(name + ".OnEnable() - distance from " + TargetTransform.name + " = " + Vector3.Distance(transform.position, TargetTransform.position));
    }
}
