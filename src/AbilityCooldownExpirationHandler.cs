/*
 * A base hook whose virtual method is empty and is overridden to react when an ability's cooldown
 * expires.
 */
using UnityEngine;

public class AbilityCooldownExpirationHandler : MonoBehaviour
{
	#region Event Handling
    public virtual void CooldownDidExpire(AbilityCooldownContext cooldownContext) {}
	#endregion
}
