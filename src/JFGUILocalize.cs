/*
 * Fills the sibling UILabel with a localized string formatted with Parameters. This runs on Start
 * and again each time Parameters is assigned. Nothing happens until the parameter list is
 * non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class JFGUILocalize : MonoBehaviour {
	[SerializeField]
	private string key;

	private List<string> parameters;

	public string Key {
		get {
			return key;
		}
		set {
			key = value;
		}
	}

	public List<string> Parameters {
		get {
			return parameters;
		}
		set {
			parameters = value;
			OnLocalize();
		}
	}

	public void Start () {
		OnLocalize();
	}

	public void OnLocalize () {
		if (Parameters == null || Parameters.Count == 0) return;

		// With no key set, the label's current text becomes the key and is stored, so later calls
		// reuse it after the text has been replaced.
		if (string.IsNullOrEmpty(key)){
			UILabel label = GetComponent<UILabel>();

			if (label != null){
				key = label.text;
			}
		}

		if (!string.IsNullOrEmpty(key)){
			UILabel label = GetComponent<UILabel>();

			label.text = string.Format(Localization.Get(key), Parameters.ToArray());
		}
	}
}
