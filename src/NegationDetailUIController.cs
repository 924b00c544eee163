/*
 * Detail panel holding a title, a negation label and a cancel button, plus the TweenAlpha that
 * RequireComponent puts on the same object. Its helpers set the single localization parameter of a
 * label's JFGUILocalize.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TweenAlpha))]
public class NegationDetailUIController : MonoBehaviour
{
	[SerializeField]
	private UILabel title;
	public UILabel Title {
		get { return title; }
	}

	[SerializeField]
	private UILabel negationLabel;
	public UILabel NegationLabel {
		get { return negationLabel; }
	}

	[SerializeField]
	private UIButton cancelButton;
	public UIButton CancelButton {
		get { return cancelButton; }
	}

	private TweenAlpha fade;
	public TweenAlpha Fade {
		// Looked up on first use and then cached.
		get { return fade ?? (fade = GetComponent<TweenAlpha>()); }
	}

	/// <summary>
	/// Replaces the whole parameter list with one string, e.g. 3 becomes ["3"]; does nothing if the
	/// label has no JFGUILocalize.
	/// </summary>
	protected void RefreshLabelText(UILabel label, int param)
	{
		var local = label.GetComponent<JFGUILocalize>();
		if (local == null) {
			return;
		}

		var parameters = new List<string>();
		parameters.Add(param.ToString());
		local.Parameters = parameters;
	}

	protected void RefreshLabelText(UILabel label, string param)
	{
		var local = label.GetComponent<JFGUILocalize>();
		if (local == null) {
			return;
		}

		var parameters = new List<string>();
		parameters.Add(param);
		local.Parameters = parameters;
	}
}
