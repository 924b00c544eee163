/*
 * Cell for one news item: setting Item at once copies its sprite name, title and description into
 * the widgets. The button press is raised as Pressed for the owning table, which also sets Table
 * and Index.
 */
using UnityEngine;
using System;

public class NewsItemCellUIController : MonoBehaviour
{
	#region Parameters

	[SerializeField]
	private UISprite imageSprite;
	public UISprite ImageSprite {
		get { return imageSprite; }
	}

	[SerializeField]
	private UILabel titleLabel;
	public UILabel TitleLabel {
		get { return titleLabel; }
	}

	[SerializeField]
	private UILabel descriptionLabel;
	public UILabel DescriptionLabel {
		get { return descriptionLabel; }
	}

	public NewsItemTableUIController Table { get; set; }

	public int Index { get; set; }

	private NewsItem item;
	public NewsItem Item {
		get { return item; }
		// The setter refreshes the widgets right away, so the assigned item must be non-null.
		set {
			item = value;
			SetupUI();
		}
	}

	private bool selected;
	/// <summary>
	/// Only stored; nothing in this class reads it.
	/// </summary>
	public bool Selected {
		get { return selected; }
		set { selected = value; }
	}

	public event Action<NewsItemCellUIController> Pressed;

	#endregion

	#region Private Methods

	private void SetupUI()
	{
		ImageSprite.spriteName = Item.SpriteName;
		TitleLabel.text = Item.Title;
		DescriptionLabel.text = Item.Description;
	}

	#endregion

	#region UIEvents

	public void ButtonWasPressed()
	{
		EventUtilities.Notify(Pressed, this);
	}

	#endregion
}
