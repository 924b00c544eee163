/*
 * Holds the scene view config for Unit elements, typed by UnitSceneComponent and UnitSceneConfig,
 * with one shared instance loaded lazily by prefab name and cached statically.
 */
#region Using Directives

using UnityEngine;

#endregion

/// <summary>
/// Unit scene config.
/// </summary>
public class BattlefieldUnitsSceneConfig : BattlefieldViewConfig<Unit, UnitSceneComponent, UnitSceneConfig> {

  #region Constants
  
  public const string SharedPrefabName = "Battlefield Units Scene Config";
  
  #endregion
  
  #region Variables
  
  private static BattlefieldUnitsSceneConfig sharedConfig = null;
  
  #endregion
  
  #region Accessors
  
  public static BattlefieldUnitsSceneConfig SharedConfig {
    get {
      // The load uses SharedPrefabName and happens on first access; later accesses return the
      // cached object, and a null result leaves the cache empty, so the next access loads again.
      if(!IsSharedConfigCreated) {
        sharedConfig = SingletonUtility.LoadSingleton<BattlefieldUnitsSceneConfig>(SharedPrefabName);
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
