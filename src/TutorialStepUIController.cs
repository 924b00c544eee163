/*
 * Fades a tutorial step with the TweenAlpha on the same object. Setting IsActive to true activates
 * the object and plays the tween forward. Setting it to false plays the tween in reverse, and
 * OnTweenCompleted deactivates the object only if IsActive is still false when it runs.
 */
using UnityEngine;



public class TutorialStepUIController : MonoBehaviour {

	private TweenAlpha tween;
	private bool isActive;

	public TweenAlpha Tween {
		get {
			return (tween ?? (tween = GetComponent<TweenAlpha>()));
		}
	}

	public bool IsActive {
		get {
			return isActive;
		}
		set {
			isActive = value;
 			SetupUI();
		}
	}

	private void SetupUI( ) {	
		if (IsActive) {
			Enable();
			return;
		}
		Disable();
	}

	private void Enable( ) {
		gameObject.SetActive(true);
		Tween.ResetToBeginning();
		Tween.PlayForward();	
	}

	private void Disable( ) {
		Tween.ResetToBeginning();
		Tween.PlayReverse();
	}

	public void OnTweenCompleted( ) {
		if (!IsActive)
			gameObject.SetActive(false);
	}
}
