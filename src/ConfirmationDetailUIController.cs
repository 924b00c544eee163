/*
 * Base class for a confirmation panel that exposes its title, message label and two buttons,
 * caches its own TweenAlpha for fading, and raises ConfirmButtonPressed when the confirm handler
 * runs. Subclasses fill the message by passing one or two values to RefreshLabelText. Those values
 * become the localization parameters on the label's JFGUILocalize component.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TweenAlpha))]
public class ConfirmationDetailUIController : MonoBehaviour 
{
	public event System.Action<ConfirmationDetailUIController> ConfirmButtonPressed;
	
	[SerializeField]
	private UILabel title = null;
	[SerializeField]
	private UILabel confirmationLabel = null;
	[SerializeField]
	private UIButton confirmButton = null;
	[SerializeField]
	private UIButton cancelButton = null;

	public UILabel Title
	{
		get
		{
			return title;
		}
	}
	
	public UILabel ConfirmationLabel
	{
		get
		{
			return confirmationLabel;
		}
	}
	
	public UIButton ConfirmButton
	{
		get
		{
			return confirmButton;
		}
	}
	
	public UIButton CancelButton
	{
		get
		{
			return cancelButton;
		}
	}

	private TweenAlpha fade = null;
	public TweenAlpha Fade
	{
		get
		{
			// Fetched once and cached; RequireComponent keeps a TweenAlpha on the same object.
			return fade ?? (fade = GetComponent<TweenAlpha>());
		}
	}
	
	protected void RefreshLabelText (UILabel label, int param)
	{
		JFGUILocalize localize = label.GetComponent<JFGUILocalize>();
		
		// A label without a JFGUILocalize component is left unchanged.
		if (localize == null)
		{
			return;
		}
		
		// A new list replaces any earlier parameters each time; an int is stored as its ToString
		// text, e.g. 250 becomes "250".
		List<string> paramList = new List<string>();
		paramList.Add (param.ToString());
		localize.Parameters = paramList;
	}
	
	protected void RefreshLabelText (UILabel label, string param)
	{
		JFGUILocalize localize = label.GetComponent<JFGUILocalize>();
		
		if (localize == null)
		{
			return;
		}
		
		List<string> paramList = new List<string>();
		paramList.Add (param);
		localize.Parameters = paramList;
	}
	protected void RefreshLabelText (UILabel label, string param0, int param1)
	{
		JFGUILocalize localize = label.GetComponent<JFGUILocalize>();
		
		if (localize == null)
		{
			return;
		}
		
		// Order matters: param0 becomes the first parameter and param1 the second.
		List<string> paramList = new List<string>();
		paramList.Add (param0);
		paramList.Add (param1.ToString());
		localize.Parameters = paramList;
	}
	  
	public void OnConfirmButtonPressed()
	{
		if (ConfirmButtonPressed != null)
		{
			ConfirmButtonPressed(this);
		}
	}
}
