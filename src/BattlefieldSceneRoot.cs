/*
 * Unity component that holds scene references assigned in the Inspector: turret and neutral zone
 * components, cameras, background prefabs and an environment root, each exposed through a
 * read-only property.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlefieldSceneRoot : MonoBehaviour
{
    [SerializeField]
    private List<TurretSceneComponent> turretComponents;

    [SerializeField]
    private List<NeutralZoneSceneComponent> neutralZoneComponents;

    [SerializeField]
    private List<Camera> cameras;

    [SerializeField]
    private List<GameObject> backgroundGameObjectsPrefabs;

    [SerializeField]
    private GameObject environmentRoot;

    /// <summary>
    /// Returns the serialized list itself, not a copy, so a caller that adds or removes items
    /// changes this component's list.
    /// </summary>
    public List<TurretSceneComponent> TurretComponents
    {
        get { return turretComponents; }
    }

    public List<NeutralZoneSceneComponent> NeutralZoneComponents
    {
        get { return neutralZoneComponents; }
    }

    public List<Camera> Cameras
    {
        get { return cameras; }
    }

    public List<GameObject> BackgroundGameObjectsPrefabs
    {
        get { return backgroundGameObjectsPrefabs; }
    }

    public GameObject EnvironmentRoot
    {
        get { return environmentRoot; }
    }
}
