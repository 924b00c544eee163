/*
 * Relays animation events raised on this object to a serialized target, forwarding each event name
 * as an "AnimationEventRaised" message, and does nothing while no target is set.
 */
using System;

using UnityEngine;

public class AnimationEventDispatcher : MonoBehaviour
{
	#region Properties

	[SerializeField]
	private GameObject target;

	#endregion

	#region Object Lifecycle

	public AnimationEventDispatcher()
	{
	}

	#endregion

	#region Accessors

	public GameObject Target
	{
		get
		{
			return target;
		}
	}

	#endregion

	#region Methods

	public void AnimationEventRaised (string eventName)
	{
		if (Target == null)
		{
			return;
		}

		// DontRequireReceiver lets a target without a matching method ignore the message instead
		// of logging an error.
		Target.gameObject.SendMessage ("AnimationEventRaised", eventName, SendMessageOptions.DontRequireReceiver);
	}

	#endregion
}
