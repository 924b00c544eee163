/*
 * Generic controller tied to one serialized menu view root. While the controller is enabled, it
 * listens to the root's lifecycle events. Each time the root is enabled, it subscribes the
 * subclass's UI handlers and schedules a table reload 0.1 seconds later; it unsubscribes them when
 * the root is disabled. Subclasses fill in behaviour through the three protected hooks.
 */
using UnityEngine;

public class MenuViewController<UIControllerType> : MonoBehaviour where UIControllerType : MenuViewRoot
{
	[SerializeField] private UIControllerType uiRoot = default;

	public UIControllerType UIRoot { get { return uiRoot; } }

	public virtual void OnEnable()
	{
		BeginListeningToUIEnabling();
	}

	public virtual void OnDisable()
	{
		EndListeningToUIEnabling();
	}

	private void BeginListeningToUIEnabling()
	{
		if (UIRoot == null) { return; }
		UIRoot.UIStarted += UIRootUIStarted;
		UIRoot.UIEnabled += UIRootUIEnabled;
		UIRoot.UIDisabled += UIRootUIDisabled;
		UIRoot.OpeningViewWithDetail += OpenViewWithDetailById;
	}

	private void EndListeningToUIEnabling()
	{
		if (UIRoot == null) { return; }
		UIRoot.UIStarted -= UIRootUIStarted;
		UIRoot.UIEnabled -= UIRootUIEnabled;
		UIRoot.UIDisabled -= UIRootUIDisabled;
		UIRoot.OpeningViewWithDetail -= OpenViewWithDetailById;
	}

	public virtual void UIRootUIStarted(MenuViewRoot root)
	{
	}

	public virtual void UIRootUIEnabled(MenuViewRoot root)
	{
		if (UIRoot == null) { return; }
		BeginListeningToUIEvents();
		// Cancelling a pending reload first leaves a single call, even if the root is enabled
		// again within the delay; Invoke looks the method up by name.
		CancelInvoke("ReloadTableData");
		Invoke("ReloadTableData", 0.1f);
	}

	public virtual void UIRootUIDisabled(MenuViewRoot root)
	{
		if (UIRoot == null) { return; }
		EndListeningToUIEvents();
	}

	protected virtual void ReloadTableData() { }

	protected virtual void BeginListeningToUIEvents() { }

	protected virtual void EndListeningToUIEvents() { }

	public virtual void OpenViewWithDetailById(string id) { }
}
