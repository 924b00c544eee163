/*
 * Shared battlefield config that maps abilities to sound components through AbilitySoundConfig
 * entries. SharedConfig loads it by prefab name on first access and caches it in a static field.
 * If the load yields null, nothing is cached and the next access tries again.
 */
using UnityEngine;
public class BattlefieldAbilitiesSoundConfig : BattlefieldViewConfig<Ability, AbilitySoundComponent, AbilitySoundConfig>
{
    public const string SharedPrefabName = "Battlefield Abilities Sound Config";

    private static BattlefieldAbilitiesSoundConfig sharedConfig;

    public static BattlefieldAbilitiesSoundConfig SharedConfig
    {
        get
        {
            if (!IsSharedConfigCreated)
            {
                sharedConfig = SingletonUtility.LoadSingleton<BattlefieldAbilitiesSoundConfig>(SharedPrefabName);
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
