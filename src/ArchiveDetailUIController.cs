/*
 * Shows the detail panel for a selected archive block. Assigning Item applies the block's
 * background sprite and fades the panel in. The unlock button's handler raises UnlockItemPressed
 * with this controller.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(TweenAlpha))]
public class ArchiveDetailUIController : MonoBehaviour
{
	[SerializeField]
	UILabel itemName;
	
	[SerializeField]
	UISprite background;
	
	public event Action<ArchiveDetailUIController> UnlockItemPressed;

	public UILabel ItemName
	{
		get { return itemName; }
	}
	
	public UISprite Background
	{
		get { return background; }
	}
	
	TweenAlpha fade;
	public TweenAlpha Fade
	{
		get
		{
			return fade != null ? fade : (fade = GetComponent<TweenAlpha>());
		}
	}
	
	BlockArchiveItem item;
	public BlockArchiveItem Item
	{
		get { return item; }
		set
		{
			item = value;
			SetupDetailInfo();
		}
	}
	
	/// <summary>
	/// A null Item makes this return at once, so clearing Item neither changes the sprite nor plays
	/// the fade.
	/// </summary>
	public virtual void SetupDetailInfo()
	{
		if (item == null)
		{
			return;
		}

		if (!String.IsNullOrEmpty(Item.BackgroundIconName))
			{
				Background.spriteName = Item.BackgroundIconName;
			}
		
		Fade.PlayForward();
	}
	
	public void OnUnlockItemPressed()
	{
		EventUtilities.Notify(UnlockItemPressed, this);
	}
}
