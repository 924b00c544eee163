/*
 * Plays a serialized list of presentation tweeners forward when the object starts. It also looks
 * up, on first access, the UIRoot that is required on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(UIRoot))]
public class ConfirmationDetailUIRoot : MonoBehaviour 
{
	[SerializeField]
	private List<UITweener> presentationTweeners = null;
	public List<UITweener> PresentationTweeners
	{
		get
		{
			return presentationTweeners;
		}
	}


	private UIRoot root = null;
	public UIRoot Root
	{
		get
		{
			if (root == null)
			{
				root = GetComponent<UIRoot>();	
			}
			return root;
		}
	}

	public void Start()
	{
		PlayPresentationTweeners (true);
	}

	private void PlayPresentationTweeners(bool forward)
	{
		PresentationTweeners.PlayTweeners (forward);
	}
}
