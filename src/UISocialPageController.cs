/*
 * Base social page holding a chat input field and a SocialController. Data reload, setup,
 * enable/disable and the begin/end listening hooks taking a SocialUIRoot are empty here, for
 * subclasses to override.
 */
using UnityEngine;



public class UISocialPageController : MonoBehaviour {

	[SerializeField]
	private UIInput chatTextInput;

	private SocialController controller;

	public SocialController Controller {
		get {
			// Falls back to SocialController.SharedController whenever no controller is set,
			// including after null is assigned.
			return (controller ?? (controller = SocialController.SharedController));
		}
		set {
			controller = value;
		}
	}

	public UIInput ChatTextInput {
		get {
			return chatTextInput;
		}
	}

	//INTERFACE


	public virtual void ReloadData(SocialUIUserController friend) {
		return;
	}

	public virtual void ReloadData(SocialUIGroupController group) {
		return;
	}

	public virtual void SetupUI( ) {
		return;
	}

	public virtual void OnEnable( ) {
		return;
	}

	public virtual void OnDisable( ) {
		return;
	}

	public virtual void AcceptBeginListening(SocialUIRoot root) {
		return;
	}

	public virtual void AcceptEndListening(SocialUIRoot root) {
		return;
	}
}
