/*
 * Shows one Block's name in a tournament-room table cell and reports presses through ItemPressed;
 * setting Item rewrites the label immediately, so the label must be assigned first.
 */
using System;
using UnityEngine;
using Telvidor;

public class TournamentModeRoomCellUIController : MonoBehaviour
{
    public event Action<TournamentModeRoomCellUIController> ItemPressed;

    [SerializeField]
    private UILabel blockNameLabel;
    [SerializeField]
    private UISprite blockSprite;

    private Block item;

    public UILabel BlockNameLabel { get { return blockNameLabel; } }
    public UISprite BlockSprite { get { return blockSprite; } }

    /// <summary>
    /// Table and Index are filled in by the owning table during cell setup.
    /// </summary>
    public TournamentModeRoomTableUIController Table { get; set; }
    public int Index { get; set; }

    public Block Item 
	{ 
		get
		{
			return item;
		}
		set
		{
			item = value;
			SetupUI();
		}
	}

	private void SetupUI()
	{
		BlockNameLabel.text = Item.name;
	}

    public void OnItemPressed()
    {
		EventUtilities.Notify(ItemPressed, this);
    }
}
