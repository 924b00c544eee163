/*
 * Friends page of the social screen. SetupUI loads the friends table and the current user view. A
 * press on a friend cell is stored as FriendSelected and raised again as Pressed. ReloadData with
 * the pressed element hides the start widget, shows the chat, fills the chat table with that
 * friend's messages and clears the input. SendButtonWasPressed builds a ChatMessage for
 * FriendSelected and raises SendButtonPressed. The AcceptBeginListening and AcceptEndListening
 * overrides let a SocialUIRoot call its overload for this page type.
 */
using UnityEngine;
using System;

public class SocialFriendsUIPageController : UISocialPageController 
{
	#region serialized fields

	[SerializeField]
	private UIWidget chatView = null;

	[SerializeField]
	private UILabel chatTitleLabel = null;

	[SerializeField]
	private SocialUIChatTableController chatTable = null;
	
	[SerializeField]
	private SocialFriendsUIFriendsTableController friendsTable = null;

	[SerializeField]
	private UIWidget startingWidget = null;

	[SerializeField]
	private SocialUICurrentUserController currentUserView = null;

	private SocialUIUserController friendSelected;

    #endregion

	#region events

	public event Action<SocialUIUserController> Pressed = delegate { };
    public event Action<SocialFriendsUIPageController, SocialUIUserController, ChatMessage> SendButtonPressed = delegate {};

	#endregion
	
    #region properties

	public UIWidget ChatView { get { return chatView; } }
	public UILabel ChatTitleLabel { get { return chatTitleLabel; } }
	public SocialUIChatTableController ChatTable { get { return chatTable; } }
	public SocialFriendsUIFriendsTableController FriendsTable { get { return friendsTable; } }
	public UIWidget StartingWidget { get { return startingWidget; } }
	public SocialUICurrentUserController CurrentUserView { get { return currentUserView; } }
	public SocialUIUserController FriendSelected 
	{
		get { return friendSelected; }
		set { friendSelected = value; }
	}

    #endregion

    #region public methods

	public override void ReloadData(SocialUIUserController element)
	{
		base.ReloadData(element);

		// The base reload still runs for a null element. Only the chat view setup is skipped.
		if (element == null)
		{
			return;
		}

		StartingWidget .gameObject.SetActive(false);
        ChatView.gameObject.SetActive(true);

        // Restarting the tween from its beginning fades the chat in again each time a friend is
        // chosen.
        ChatTable.GetComponent<TweenAlpha>().ResetToBeginning();
        ChatTable.GetComponent<TweenAlpha>().PlayForward();

        ChatTitleLabel.text = element.User.Username;
		// Recolours the friend rows so that the row at the table's SelectedIndex is highlighted.
		FriendsTable.SetActiveCell();

        // Messages are looked up by the friend's ChatId, and the chat table rebuilds its cells
        // from them.
        var chatList = Controller.GetFriendMessageFromId(element.User.ChatId);
        ChatTable.Items = chatList;
        ChatTable.ReloadData();

		// Resets the input to a localized prompt and an empty value for the new conversation.
		ChatTextInput.label.text = Localization.Get("Social_InsertMessage");
		ChatTextInput.value = string.Empty;
	}

    public override void SetupUI()
    {
        base.SetupUI();
        FriendsTable.Items = Controller.Friends.Components;
        FriendsTable.ReloadData();
		CurrentUserView.User = Controller.CurrentUser;
    }

    #endregion

	#region MonoBehaviour methods

	public override void OnEnable ()
	{
		base.OnEnable();
		BeginListeningToElementsEvents();
	}

	public override void OnDisable ()
	{
		base.OnDisable();
		EndListeningToElementsEvents();
	}
	
	#endregion

	#region private methods

	private void BeginListeningToElementsEvents ()
	{
		FriendsTable.Pressed += ElementWasPressed;
	}
	
	private void EndListeningToElementsEvents ()
	{
		FriendsTable.Pressed -= ElementWasPressed;
	}

	#endregion
	
	#region UI interaction handling

    private void ElementWasPressed(SocialUIUserController element)
	{
		if (element == null)
		{
			return;
		}

		FriendSelected = element;
		Pressed.Notify(element);
	}

	public void SendButtonWasPressed ()
	{
		// Empty input and this fixed prompt text are ignored, so no message is raised.
		if(ChatTextInput.value == "Inserire messaggio..." || ChatTextInput.value == string.Empty) 
		{
			return;
		}

		var message = new ChatMessage();
		// The message goes to the chat of the friend last stored in FriendSelected.
		message.ChatId = FriendSelected.User.ChatId;
		// The author is stored as the current username, which SocialUIChatMessageController
		// compares against to colour the user's own messages.
		message.Userid = Controller.CurrentUser.Username;
		message.Message = ChatTextInput.value;
		
        // Uses local time while the chat cell reads ticks as UTC.
        var dateTime = DateTime.Now;
        message.DateTicks = dateTime.Ticks;
		
		SendButtonPressed.Notify(this, FriendSelected, message);

	}


    #endregion

	#region visitable pattern

	public override void AcceptBeginListening (SocialUIRoot root)
	{
		root.VisitBeginListening(this);
	}
	
	public override void AcceptEndListening (SocialUIRoot root)
	{
		root.VisitEndListening(this);
	}

	#endregion   
}
