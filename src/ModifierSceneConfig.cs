#region Using Directives

using UnityEngine;

#endregion

/// <summary>
/// Modifier scene config.
/// </summary>
public class ModifierSceneConfig : ElementViewConfig<Modifier, ModifierSceneComponent> {}
