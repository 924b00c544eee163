/*
 * Base MonoBehaviour for input sources. It wires the InputCoordinator children of its game object
 * to a concrete controller type: the setup method assigns the controller to each coordinator, and
 * the reset method restarts their input.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
	[SerializeField] GameplayController gameplayController;
	
  public GameplayController GameplayController {
		get {
			return gameplayController;
		}
		set {
			gameplayController = value;
		}
	}

	public virtual void Setup ()
	{
		
	}

	public virtual void OnEnable ()
	{
	}

	public ChildComponentList<InputCoordinator<InputControllerType>> GetCoordinators<InputControllerType> () where InputControllerType : InputController
	{
		return new ChildComponentList<InputCoordinator<InputControllerType>>(gameObject, false);
	}

	public void SetupInputCoordinators<InputControllerType> (InputControllerType inputController ) where InputControllerType : InputController
	{
		ChildComponentList<InputCoordinator<InputControllerType>> coordinators = GetCoordinators<InputControllerType>();
		foreach (InputCoordinator<InputControllerType> coordinator in coordinators) {
			// This must run before ResetInputCoordinators, because coordinators read
			// InputController when they begin input.
			coordinator.InputController = inputController;
		}
	}

	public void ResetInputCoordinators<InputControllerType> (InputControllerType inputController ) where InputControllerType : InputController
	{
		ChildComponentList<InputCoordinator<InputControllerType>> coordinators = GetCoordinators<InputControllerType>();
		foreach (InputCoordinator<InputControllerType> coordinator in coordinators) {
			// Reset comes before Begin so each coordinator drops its old subscriptions and pending
			// work before subscribing again.
			coordinator.ResetInput();
			coordinator.BeginInput();
		}
	}
}
