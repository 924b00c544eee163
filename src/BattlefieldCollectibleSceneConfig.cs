/*
 * Holds the scene view config for Collectible elements, typed by CollectibleSceneComponent and
 * CollectibleSceneConfig, and exposes one lazily loaded, statically cached shared instance.
 */
using UnityEngine;

/// <summary>
/// Collectible scene config.
/// </summary>
public class BattlefieldCollectibleSceneConfig : BattlefieldViewConfig<Collectible, CollectibleSceneComponent, CollectibleSceneConfig> {

  #region Constants

  public const string SharedPrefabName = "Battlefield Collectibles Scene Config";

  #endregion

  #region Variables

  private static BattlefieldCollectibleSceneConfig sharedConfig = null;

  #endregion

  #region Accessors

  public static BattlefieldCollectibleSceneConfig SharedConfig {
    get {
      // The load only runs while the cache is null, so a successful load happens once, and every
      // later read returns the same object; a null result is retried on the next read.
      if(!IsSharedConfigCreated) {
        sharedConfig = SingletonUtility.LoadSingleton<BattlefieldCollectibleSceneConfig>(SharedPrefabName);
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
