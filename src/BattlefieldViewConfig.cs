/*
 * Looks up the view config for a foundation element by matching the element's GameObject name.
 * Configs come from a ChildComponentList built over UIConfigContainer's GameObject on first
 * access, and are indexed by element name into a dictionary on the first lookup. Both are built
 * once and never refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlefieldViewConfig<FoundationType, ViewComponentType, ViewConfigType> : MonoBehaviour where FoundationType : MonoBehaviour where ViewComponentType : MonoBehaviour where ViewConfigType : ElementViewConfig<FoundationType, ViewComponentType>
{
    [SerializeField] private Transform uiConfigContainer;
    public Transform UIConfigContainer
    {
        get
        {
            return this.uiConfigContainer;
        }
    }

    private ChildComponentList<ViewConfigType> configs;
    public ChildComponentList<ViewConfigType> Configs
    {
        get
        {
            // Built lazily on first access, so UIConfigContainer must be assigned by then or this
            // line throws.
            if (this.configs == null)
            {
                this.configs = new ChildComponentList<ViewConfigType>(this.UIConfigContainer.gameObject, false);
            }

            return configs;
        }
    }

    private Dictionary<string, ViewConfigType> ConfigsForFoundation
    {
        get
        {
            if (this.configsForFoundation == null)
            {
                this.configsForFoundation = new Dictionary<string, ViewConfigType>();
                this.AddConfigs(this.configsForFoundation);
            }

            return this.configsForFoundation;
        }
    }

    private Dictionary<string, ViewConfigType> configsForFoundation;

    private void AddConfigs(Dictionary<string, ViewConfigType> configForFoundation)
    {
        if (configForFoundation == null)
        {
            return;
        }

        foreach (ViewConfigType config in this.Configs)
        {
            // If two configs point at elements with the same name, the later one in enumeration
            // order overwrites the earlier.
            configForFoundation[config.Element.name] = config;
        }
    }

    public ViewConfigType GetConfig(FoundationType element)
    {
        if (element == null)
        {
            return null;
        }

        ViewConfigType config;
        // Matching is by name only, so distinct element instances that share a name get the same
        // config. An unknown name yields null.
        if (!this.ConfigsForFoundation.TryGetValue(element.name, out config))
        {
            return null;
        }

        return config;
    }
}
