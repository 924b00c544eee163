/*
 * Root of the sigil negation panel. It passes the item to its controller, raises
 * CloseButtonPressed with itself, and can replace the negation text with the tutorial lock label.
 */
using UnityEngine;
using System;

public class SigilNegationDetailUIRoot : NegationDetailUIRoot
{
	#region serialized fields

	[SerializeField]
	private SigilNegationDetailUIController negationDetailController = null;

	#endregion
	
	#region events
	
	public event Action<SigilNegationDetailUIRoot> CloseButtonPressed = delegate {};
	
	#endregion
	
	#region properties
	
	public SigilNegationDetailUIController NegationDetailController { get { return negationDetailController; } }
	
	#endregion
	
	#region public methods

	public void SetupUI (SigilArchiveItem item)
	{
		NegationDetailController.Item = item;
	}

	public void SetupTutorialLock ()
	{
		// Hides the negation text and shows the lock text in its place. Nothing here switches them
		// back.
		NegationDetailController.NegationLabel.gameObject.SetActive(false);
		NegationDetailController.TutotialLockLabel.gameObject.SetActive(true);
	}

	#endregion
	
	#region UI interaction
	
	public void OnCloseButtonPressed ()
	{
		CloseButtonPressed.Notify(this);
	}
	
	#endregion
}
