#region Using Directives

using UnityEngine;

#endregion

/// <summary>
/// Block scene options.
/// </summary>
public class BlockSceneConfig : ElementViewConfig<Block, BlockSceneComponent> {}
