/*
 * A base hook whose virtual method is empty and is overridden to react when an ability begins
 * gameplay for an actor.
 */
using UnityEngine;

public class AbilityBeginGameplayHandler : MonoBehaviour 
{
	#region Event Handling
    public virtual void AbilityBeganGameplay(Ability ability, Actor actor) {}
	#endregion
}
