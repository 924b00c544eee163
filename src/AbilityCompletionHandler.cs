/*
 * A base completion hook whose virtual method is empty, so each subclass chooses whether to call
 * it before or after its own work.
 */
using UnityEngine;

public class AbilityCompletionHandler : MonoBehaviour
{
    public virtual void AbilityDidComplete(AbilityActivationContext activationContext) {}
}
