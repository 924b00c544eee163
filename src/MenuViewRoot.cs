/*
 * Base for menu view roots: it broadcasts Start, enable and disable as events and can request a
 * detail view by item id. ToggleUI pushes or pops the attached UIRoot on the shared stack
 * coordinator. Unless fading is turned off, it fades the alpha from 0 to 1 when showing, or from 1
 * to 0 when hiding.
 */
using System;
using UnityEngine;

public class MenuViewRoot : MonoBehaviour
{
	private UIRoot root = default(UIRoot);
	private UIPanel panel = default(UIPanel);
	private TweenAlpha fade = default(TweenAlpha);

	public event Action<MenuViewRoot> UIStarted;
	public event Action<MenuViewRoot> UIEnabled;
	public event Action<MenuViewRoot> UIDisabled;

	public event Action<string> OpeningViewWithDetail;

	/// <summary>
	/// Each component lookup runs on first use and is then cached.
	/// </summary>
	public UIRoot Root { get { return root ?? (root = GetComponent<UIRoot>()); } }
	public UIPanel Panel { get { return panel ?? (panel = GetComponent<UIPanel>()); } }
	public TweenAlpha Fade { get { return fade ?? (fade = GetComponent<TweenAlpha>()); } }

	public virtual MenuViewSet View { get { return MenuViewSet.None; } }

	public virtual void Start()
	{
		EventUtilities.Notify(UIStarted, this);
		
	}

	public virtual void OnEnable()
	{
		EventUtilities.Notify(UIEnabled, this);
	}

	public virtual void OnDisable()
	{
		EventUtilities.Notify(UIDisabled, this);
	}

	public void OpenViewWithDetail(string itemId)
	{
		EventUtilities.Notify(OpeningViewWithDetail, itemId);
	}

	public void ToggleUI(bool enabled, bool fadingDisabled = false)
	{
		if (enabled) { PushRoot(); } else { PopRoot(); }
		if (!fadingDisabled)
		{
			Fade.from = enabled ? 0 : 1;
			Fade.to = enabled ? 1 : 0;
			Fade.ResetToBeginning();
			Fade.PlayForward();
		}
	}

	private void PushRoot()
	{
		UIRootStackCoordinator.DefaultCoordinator.PushRoot(Root);
	}

	private void PopRoot()
	{
		// Popping is skipped when there is no UIRoot or no default coordinator yet, whereas
		// PushRoot has no such check.
		if (Root == null || !UIRootStackCoordinator.DefaultCoordinatorCreated) { return; }
		UIRootStackCoordinator.DefaultCoordinator.PopRoot(Root);
	}

	public void PresentationTweener(bool forward)
	{
		Fade.PlayForward();
		Fade.ResetToBeginning();
		Fade.Play(forward);
	}
}
