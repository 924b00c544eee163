/*
 * Holds two inspector-assigned UI sprites, the mastery image and its frame, and exposes both
 * read-only.
 */
using UnityEngine;

public class MasteryUIComponent : MonoBehaviour
{
	#region UI Properties

	[SerializeField]
	private UISprite masteryImage;

	[SerializeField]
	private UISprite frame;

	#endregion

	#region Accessors

	public UISprite MasteryImage
	{
		get
		{
			return masteryImage;
		}
	}


	public UISprite Frame
	{
		get
		{
			return frame;
		}
	}

	#endregion
}
