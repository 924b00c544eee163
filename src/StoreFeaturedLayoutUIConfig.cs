/*
 * Serializable layout slot for the featured store page. It pairs a block controller prefab with a
 * QuarterConf arrangement: one big, two squared or two long. Only the prefab can be reassigned
 * from code.
 */
using System;
using UnityEngine;
[Serializable]
public class StoreFeaturedLayoutUIConfig
{
    public enum QuarterConf
    {
        OneBig,
        TwoSquared,
        TwoLong
    }

    [SerializeField]
    private StoreFeaturedUIBlockController prefab;

    [SerializeField]
    private QuarterConf config;

    public StoreFeaturedUIBlockController Prefab
    {
        get
        {
            return prefab;
        }

        set
        {
            prefab = value;
        }
    }

    public QuarterConf Config
    {
        get
        {
            return config;
        }
    }
}
