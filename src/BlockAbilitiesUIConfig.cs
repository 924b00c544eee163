/*
 * Shared battlefield config that maps blocks to ability UI components through BlockAbilityUIConfig
 * entries. SharedConfig loads it by prefab name on first access and caches it statically. A null
 * load is retried on the next access.
 */
using UnityEngine;
public class BlockAbilitiesUIConfig : BattlefieldViewConfig<Block, AbilityUIComponent, BlockAbilityUIConfig>
{
    public const string SharedPrefabName = "Block Abilities UI Config";

    private static BlockAbilitiesUIConfig sharedConfig;

    public static BlockAbilitiesUIConfig SharedConfig
    {
        get
        {
            if (!IsSharedConfigCreated)
            {
                sharedConfig = SingletonUtility.LoadSingleton<BlockAbilitiesUIConfig>(SharedPrefabName);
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
}
