/*
 * Binds ability elements to their UI components as one config entry.
 */
using UnityEngine;
public class AbilityUIConfig : ElementViewConfig<Ability, AbilityUIComponent>
{
}
