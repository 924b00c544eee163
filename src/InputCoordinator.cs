/*
 * Base for components that turn events into calls on an input controller, with overridable reset
 * and begin hooks.
 */
using UnityEngine;

public class InputCoordinator<InputControllerType> : MonoBehaviour where InputControllerType : InputController
{
  public InputControllerType InputController { get; set; }

	public virtual void ResetInput ()
	{
	}

	public virtual void BeginInput ()
	{
	}
}
