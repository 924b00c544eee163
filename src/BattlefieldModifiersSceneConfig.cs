/*
 * Holds the scene view config for Modifier elements, typed by ModifierSceneComponent and
 * ModifierSceneConfig, with a single shared instance that is loaded on first use and kept in a
 * static field.
 */
#region Using Directives

using UnityEngine;

#endregion

/// <summary>
/// Modifier scene config.
/// </summary>
public class BattlefieldModifiersSceneConfig : BattlefieldViewConfig<Modifier, ModifierSceneComponent, ModifierSceneConfig> {

  #region Constants

  public const string SharedPrefabName = "Battlefield Modifiers Scene Config";

  #endregion

  #region Variables

  private static BattlefieldModifiersSceneConfig sharedConfig = null;

  #endregion

  #region Accessors

  public static BattlefieldModifiersSceneConfig SharedConfig {
    get {
      // SharedPrefabName is the name handed to SingletonUtility.LoadSingleton; the result is
      // cached, and any read that finds the cache still null repeats the load.
      if(!IsSharedConfigCreated) {
        sharedConfig = SingletonUtility.LoadSingleton<BattlefieldModifiersSceneConfig>(SharedPrefabName);
      }
      return sharedConfig;
    }
  }

  public static bool IsSharedConfigCreated {
    get {
      return sharedConfig != null;
    }
  }

  #endregion
}
