/*
 * Plays the presentation tweeners forward on Start. Root fetches the UIRoot that RequireComponent
 * places on this object and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIRoot))]
public class NegationDetailUIRoot : MonoBehaviour
{
	[SerializeField]
	private List<UITweener> presentationTweeners;
	public List<UITweener> PresentationTweeners {
		get { return presentationTweeners; }
	}

	private UIRoot root;
	public UIRoot Root {
		get {
			if (root == null) {
				root = GetComponent<UIRoot>();
			}
			return root;
		}
	}

	public void Start()
	{
		PlayPresentationTweeners(true);
	}

	private void PlayPresentationTweeners(bool forward)
	{
		PresentationTweeners.PlayTweeners(forward);
	}
}
