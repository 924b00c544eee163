#region Using Directives


using UnityEngine;

#endregion

/// <summary>
/// Collectible scene config.
/// </summary>
public class CollectibleSceneConfig : ElementViewConfig<Collectible, CollectibleSceneComponent> {}
