/*
 * Base for option panels: subclasses override SetupUI and call NotifyOptionChanged, which raises
 * OptionChanged with this controller, the option name and its new value.
 */
using System; 
using UnityEngine;



public class UIOptionsController : MonoBehaviour {

	public event Action<UIOptionsController, string, float> OptionChanged;

	public virtual void SetupUI( ) {
		return;
	}

	public void NotifyOptionChanged(string optionName, float changedValue) {
		EventUtilities.Notify(OptionChanged, this, optionName, changedValue);
	}
}
