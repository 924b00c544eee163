#region Using Directives

using UnityEngine;

#endregion

/// <summary>
/// Unit scene config.
/// </summary>
public class UnitSceneConfig : ElementViewConfig<Unit, UnitSceneComponent> {}
