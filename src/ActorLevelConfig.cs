/*
 * Collects level bonuses found under a container object and applies each of them, in list order,
 * to an actor.
 */
using UnityEngine;

public class ActorLevelConfig : MonoBehaviour
{
	[SerializeField] GameObject bonusContainer;

	ChildComponentList<ActorLevelBonus> bonuses;

	#region Public API 

	public GameObject BonusContainer { get { return bonusContainer; } }

	/// <summary>
	/// Built on first access from BonusContainer and then reused for later reads.
	/// </summary>
	public ChildComponentList<ActorLevelBonus> Bonuses { get { return bonuses ?? (bonuses = new ChildComponentList<ActorLevelBonus> (BonusContainer, false)); } }

	public void Apply(Actor actor) {
		foreach (ActorLevelBonus bonus in Bonuses) {
			bonus.Apply (actor, this);
		}
	}

	#endregion
}
