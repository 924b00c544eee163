/*
 * Groups page of the social screen. SetupUI fills the groups table from the controller's chats. A
 * press on a group cell is stored as GroupSelected and raised again as Pressed. ReloadData with a
 * group hides the start widget and fades in the chat and members tables. It then fills the chat
 * table with that group's messages, fills the members table with its users and clears the input.
 * SendButtonWasPressed turns the input into a ChatMessage for GroupSelected and passes it on
 * through SendButtonPressed.
 */
using UnityEngine;
using System;

public class SocialGroupsUIPageController : UISocialPageController 
{
	#region serialized fields

	[SerializeField]
	private UIWidget chatView = null;

	[SerializeField]
	private UILabel chatTitleLabel = null;

	[SerializeField]
	private SocialUIChatTableController chatTable = null;
	
	[SerializeField]
	private SocialGroupsUIGroupsTableController groupsTable = null;

	[SerializeField]
	private UIWidget startingWidget = null;

	[SerializeField]
	private SocialGroupsUIMembersTableController membersTable = null;

    private SocialUIGroupController groupSelected;

    #endregion

    #region events

	public event Action<SocialUIGroupController> Pressed = delegate { };
    public event Action<SocialGroupsUIPageController, SocialUIGroupController, ChatMessage> SendButtonPressed = delegate {};

	#endregion
	
    #region properties

	public UIWidget ChatView { get { return chatView; } }
	public UILabel ChatTitleLabel { get { return chatTitleLabel; } }
	public SocialUIChatTableController ChatTable { get { return chatTable; } }
	public SocialGroupsUIGroupsTableController GroupsTable { get { return groupsTable; } }
	public UIWidget StartingWidget { get { return startingWidget; } }
	public SocialGroupsUIMembersTableController MembersTable { get { return membersTable; } }
	public SocialUIGroupController GroupSelected 
	{
		get { return groupSelected; }
		set { groupSelected = value; }
	}

    #endregion

    #region public methods

    public override void ReloadData(SocialUIGroupController element )
	{
		base.ReloadData(element);

		// The element's Group supplies the title, the chat and the members used below.
		StartingWidget .gameObject.SetActive(false);
        ChatView.gameObject.SetActive(true);

        ChatTable.GetComponent<TweenAlpha>().ResetToBeginning();
        ChatTable.GetComponent<TweenAlpha>().PlayForward();

        // The members table is switched on and faded in on each selection, together with the chat
        // table.
        MembersTable.gameObject.SetActive(true);
        MembersTable.GetComponent<TweenAlpha>().ResetToBeginning();
        MembersTable.GetComponent<TweenAlpha>().PlayForward();

        ChatTitleLabel.text = element.Group.GroupName;
		GroupsTable.SetActiveCell();

        // Messages come from the group's ChatId through GetChatMessageFromId rather than through
        // the friend lookup.
        var chatList = Controller.GetChatMessageFromId(element.Group.ChatId);
        ChatTable.Items = chatList;
        ChatTable.ReloadData();

        // The members table is rebuilt from the group's own Users list.
        MembersTable.Items = element.Group.Users;
        MembersTable.ReloadData();

		ChatTextInput.label.text = Localization.Get("Social_InsertMessage");
		ChatTextInput.value = string.Empty;
	}

    public override void SetupUI()
    {
        base.SetupUI();
        // Each chat in the controller's Chats collection becomes one group cell.
        GroupsTable.Items = Controller.Chats.Components;
        GroupsTable.ReloadData();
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
		GroupsTable.Pressed += ElementWasPressed;
	}

	private void EndListeningToElementsEvents ()
	{
		GroupsTable.Pressed -= ElementWasPressed;
	}

	#endregion

	#region UI interaction handling
	
    private void ElementWasPressed(SocialUIGroupController element)
	{
		// Stores the pressed group so that SendButtonWasPressed knows which chat to post to.
		GroupSelected = element;
		Pressed.Notify(element);
	}

	public void SendButtonWasPressed ()
	{
		// Placeholder text and empty input are dropped before any message is built.
		if(ChatTextInput.value == "Inserire messaggio..." || ChatTextInput.value == string.Empty) 
		{
			return;
		}

		var message = new ChatMessage();
		message.ChatId = GroupSelected.Group.ChatId;
		// The author is the current user's name, the same value that chat cells compare against to
		// choose their colour.
		message.Userid = Controller.CurrentUser.Username;
		message.Message = ChatTextInput.value;
		
        // Ticks come from local time.
        var dateTime = DateTime.Now;
        message.DateTicks = dateTime.Ticks;
		
		// The page does not keep the message. It only hands it, together with the selected group,
		// to SendButtonPressed listeners.
		SendButtonPressed.Notify(this, GroupSelected, message);
	}

    #endregion

	#region visitable pattern

	/// <summary>
	/// Calls the root's overload for this page type.
	/// </summary>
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
