/*
 * Returns a component from a GameObject with a given name. It reuses a scene object found by that
 * name, or else instantiates the prefab of that name from Resources/Prefabs. The object is kept
 * alive across scene loads.
 */
using UnityEngine;

public static class SingletonUtility
{
    public const string PrefabFolder = "Prefabs/";

    public static ComponentType LoadSingleton<ComponentType>(string prefabName) where ComponentType : Component
    {
        GameObject singletonObject = GameObject.Find(prefabName);

        if (singletonObject == null)
        {
            return LoadSingletonFromPrefab<ComponentType>(prefabName);
        }
        
        GameObject.DontDestroyOnLoad(singletonObject);
        // Yields null if the found object lacks the component.
        return singletonObject.GetComponent<ComponentType>();
    }

    private static ComponentType LoadSingletonFromPrefab<ComponentType>(string prefabName) where ComponentType : Component
    {
        string path = PrefabFolder + prefabName;
        GameObject prefab = Resources.Load(path) as GameObject;

        if (prefab == null)
        {
            // A missing prefab or failed instantiation yields null.
            return default(ComponentType);
        }

        GameObject prefabInstance  = GameObject.Instantiate(prefab) as GameObject;

        if (prefabInstance == null)
        {
            return default(ComponentType);
        }
        
        // Dropping the clone suffix lets later GameObject.Find calls reuse this instance instead
        // of loading another.
        prefabInstance.name = prefabName;
        GameObject.DontDestroyOnLoad(prefabInstance);

        return prefabInstance.GetComponent<ComponentType>();
    }
}
