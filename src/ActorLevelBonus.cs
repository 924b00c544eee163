/*
 * Overridable level bonus; the base Apply does nothing and Simulate returns zero.
 */
using UnityEngine;

public class ActorLevelBonus : MonoBehaviour
{
	public virtual void Apply(Actor actor, ActorLevelConfig levelConfig) {}

	public virtual float Simulate(float value) {
		return 0.0f;
	}
}
