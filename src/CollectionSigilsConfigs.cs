/*
 * Shared config of collection sigils, in which each SigilConfig entry pairs a sigil with its UI
 * component. SharedConfig loads it by prefab name and caches it statically.
 */
using UnityEngine;
public class CollectionSigilsConfigs : BattlefieldViewConfig<Sigil, SigilUIComponent, SigilConfig>
{
    public const string SharedPrefabName = "Collection Sigils Configs";

    private static CollectionSigilsConfigs sharedConfig;

    public static CollectionSigilsConfigs SharedConfig
    {
        get
        {
            if (!IsSharedConfigCreated)
            {
                sharedConfig = SingletonUtility.LoadSingleton<CollectionSigilsConfigs>(SharedPrefabName);
            }
            return sharedConfig;
        }
    }

    public static bool IsSharedConfigCreated
    {
        get
        {
            return sharedConfig != null;
        }
    }

    /// <summary>
    /// Scans Configs in order and returns the sigil of the first entry whose component Equals the
    /// argument, or null if no entry matches.
    /// </summary>
    public Sigil GetSigilByComponent(SigilUIComponent component)
    {
        foreach (var view in Configs)
        {
            if (view.ElementComponent.Equals(component))
            {
                return view.Element;
            }
        }
        return null;
    }
}
