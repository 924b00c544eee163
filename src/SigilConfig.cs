/*
 * Binds sigils to their UI components as one config entry.
 */
using UnityEngine;
public class SigilConfig : ElementViewConfig<Sigil, SigilUIComponent>
{
}
