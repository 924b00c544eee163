/*
 * Binds ability elements to their sound components as one config entry.
 */
using UnityEngine;
public class AbilitySoundConfig : ElementViewConfig<Ability, AbilitySoundComponent>
{
}
