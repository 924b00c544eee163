/*
 * Shared config of inscribed sigils, in which each SigilConfig entry pairs a sigil with its UI
 * component. SharedConfig loads it by prefab name and caches it statically.
 */
using System;
using UnityEngine;
public class InscribedSigilsConfigs : BattlefieldViewConfig<Sigil, SigilUIComponent, SigilConfig>
{
    public const string SharedPrefabName = "Inscribed Sigils Configs";

    private static InscribedSigilsConfigs sharedConfig;

    public static InscribedSigilsConfigs SharedConfig
    {
        get
        {
            if (!IsSharedConfigCreated)
            {
                sharedConfig = SingletonUtility.LoadSingleton<InscribedSigilsConfigs>(SharedPrefabName);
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
    /// Compares the inscribed component against each entry's component with Equals and returns the
    /// first matching sigil, or null if none matches.
    /// </summary>
    public Sigil GetSigilByComponent(InscribedSigilUIComponent component)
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
