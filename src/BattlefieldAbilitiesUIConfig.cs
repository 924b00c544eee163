/*
 * Shared battlefield config that maps abilities to UI components through AbilityUIConfig entries.
 * SharedConfig loads it by prefab name on first use and keeps it in a static field. A null result
 * is retried on the next access.
 */
using UnityEngine;
public class BattlefieldAbilitiesUIConfig : BattlefieldViewConfig<Ability, AbilityUIComponent, AbilityUIConfig>
{
    public const string SharedPrefabName = "Battlefield Abilities UI Config";

    private static BattlefieldAbilitiesUIConfig sharedConfig;

    public static BattlefieldAbilitiesUIConfig SharedConfig
    {
        get
        {
            if (!IsSharedConfigCreated)
            {
                sharedConfig = SingletonUtility.LoadSingleton<BattlefieldAbilitiesUIConfig>(SharedPrefabName);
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
