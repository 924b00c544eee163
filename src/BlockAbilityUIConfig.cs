/*
 * Binds blocks to ability UI components as one config entry.
 */
using UnityEngine;
public class BlockAbilityUIConfig : ElementViewConfig<Block, AbilityUIComponent>
{
}
