using System;
using System.Collections.Generic;

/// <summary>
/// Detail popup for one block during block selection. It shows the item through its
/// ArchiveBlockDetailUIController and forwards the close and unlock presses.
/// </summary>
[UnityEngine.RequireComponent( typeof(UIRoot) )]
public class BlockDetailUIRoot : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private List<UITweener> presentationTweeners;
	[UnityEngine.SerializeField]
	private ArchiveBlockDetailUIController detailController;

	public event Action<BlockDetailUIRoot> CloseButtonPressed;
	public event Action<BlockDetailUIRoot, ArchiveBlockDetailUIController> BuyButtonPressed;

	public List<UITweener> PresentationTweeners
	{
		get
		{
			return this.presentationTweeners;
		}
	}

	public ArchiveBlockDetailUIController DetailController
	{
		get
		{
			return this.detailController;
		}
	}

	public void Awake()
	{
		// This subscribes in Awake and unsubscribes in OnDestroy on the same controller, so
		// detailController must be assigned in the inspector and must not be swapped in between.
		this.DetailController.UnlockItemPressed += this.DetailUnlockItemPressed;
	}

	public void OnDestroy()
	{
		this.DetailController.UnlockItemPressed -= this.DetailUnlockItemPressed;
	}

	public void Start()
	{
		this.PresentationTweeners.PlayTweeners( true );
	}

	public void SetupUI( BlockArchiveItem item )
	{
		this.DetailController.Item = item;
	}

	public void OnCloseButtonPressed()
	{
		EventUtilities.Notify( this.CloseButtonPressed, this );
	}

	private void DetailUnlockItemPressed( ArchiveBlockDetailUIController controller )
	{
		// Listeners receive an unlock press in the detail as BuyButtonPressed.
		EventUtilities.Notify( this.BuyButtonPressed, this, controller );
	}
}
