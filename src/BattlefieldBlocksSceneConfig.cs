/*
 * Holds the scene view config for Block elements, typed by BlockSceneComponent and
 * BlockSceneConfig, and keeps one shared instance of it in a static field that is loaded lazily.
 */
using UnityEngine;

/// <summary>
/// Block scene config.
/// </summary>
public class BattlefieldBlocksSceneConfig : BattlefieldViewConfig<Block, BlockSceneComponent, BlockSceneConfig> {
  
  #region Constants
  
  public const string SharedPrefabName = "Battlefield Blocks Scene Config";
  
  #endregion
  
  #region Variables
  
  private static BattlefieldBlocksSceneConfig sharedConfig = null;
  
  #endregion
  
  #region Accessors
  
  public static BattlefieldBlocksSceneConfig SharedConfig {
    get {
      // The first access calls SingletonUtility.LoadSingleton with SharedPrefabName and caches the
      // result, and later accesses reuse it; if the load yields null, the next access tries again.
      if(!IsSharedConfigCreated) {
        sharedConfig = SingletonUtility.LoadSingleton<BattlefieldBlocksSceneConfig>(SharedPrefabName);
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
