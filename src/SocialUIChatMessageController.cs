/*
 * One message cell in the chat table. Assigning Message fills in the author, the date and the
 * text, and colours the background by whether the author is the current user. The SocialController
 * defaults to the shared instance when none is set, and the UIWidget is looked up once and cached.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIWidget))]
public class SocialUIChatMessageController : MonoBehaviour 
{
    #region fields

    private SocialController controller;
    private UIWidget widget;
	
    [SerializeField]
    private UISprite backgroundSprite;
    
	[SerializeField]
	private Color currentUserCellColor;

	[SerializeField]
	private Color otherUserCellColor;

    [SerializeField]
    private UILabel authorLabel;
    
	[SerializeField]
    private UILabel dateLabel;
    
	[SerializeField]
    private UILabel messageTextLabel;

	[SerializeField]
	private UIAnchor leftAnchor;

	[SerializeField]
	private UIAnchor rightAnchor;

    private ChatMessage message;

    #endregion

    #region properties

    public SocialController Controller
    {
        set
        {
            controller = value;
        }
        get
        {
            // Falls back to SocialController.SharedController on first read and keeps it, unless a
            // controller was assigned earlier.
            return controller ?? (controller = SocialController.SharedController);
        }
    }

    public UIWidget Widget
    {
        get
        {
            return widget ?? (widget = GetComponent<UIWidget>());
        }
    }

    public UISprite BackgroundSprite { get { return backgroundSprite; } }

	public Color CurrentUserCellColor { get { return currentUserCellColor; } }

	public Color OtherUserCellColor { get { return otherUserCellColor; } }

    public UILabel AuthorLabel { get { return authorLabel; } }

    public UILabel DateLabel { get { return dateLabel; } }

    public UILabel MessageTextLabel { get { return messageTextLabel; } }

	public UIAnchor LeftAnchor { get { return leftAnchor; } }

	public UIAnchor RightAnchor { get { return rightAnchor; } }

    public SocialUIChatTableController Table { get; set; }


    public int Index { get; set; }

    public ChatMessage Message
	{
		get
		{
			return message;
		}
		set
		{
			message = value;
			// Assignment refreshes the labels immediately, so the serialized labels and sprite
			// must already be assigned.
			SetupUI();
		}
	}

	#endregion

	#region: public methods

    public void SetupUI()
    {
        AuthorLabel.text = Message.Userid;
		SetBackgroundColor();
        // Stored ticks are read as UTC, and the double-to-long cast can differ slightly from the
        // ticks that were saved.
        var dateTime = new DateTime((long) Message.DateTicks, DateTimeKind.Utc);
		// The date is formatted with DateTime.ToString, which follows the current culture's
		// format.
		DateLabel.text = dateTime.ToString();
        MessageTextLabel.text = Message.Message;
    }

	private void SetBackgroundColor()
	{
		// Messages whose Userid equals the current username get CurrentUserCellColor. The pages'
		// send methods set Userid to that same username.
		if (Controller.CurrentUser.Username == Message.Userid)
		{
			BackgroundSprite.color = CurrentUserCellColor;
		}
		else
		{
			BackgroundSprite.color = OtherUserCellColor;
		}
	}

    #endregion
}
