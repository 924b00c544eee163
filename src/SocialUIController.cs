/*
 * Drives the social menu by handling SocialUIRoot's dropdown, selection and send events, each of
 * which plays the select sound before acting. The action is one of three: switching the page by
 * index, showing the detail for a friend or group, or adding a chat message through
 * SocialController and then showing the detail again. The Controller property falls back to the
 * shared SocialController unless a value is set. ReloadTableData reloads whichever page the root
 * reports as selected.
 */
using UnityEngine;

public class SocialUIController : MenuViewController<SocialUIRoot>
{
    /// <summary>
    /// Null until it is assigned or Controller is first read.
    /// </summary>
    SocialController controller;

    public SocialController Controller
    {
        // The first read caches SocialController.SharedController. A value set beforehand is used
        // instead, and setting null makes the next read fall back to the shared instance again.
        get { return controller ?? (controller = SocialController.SharedController); }
        set { controller = value; }
    }

    protected override void BeginListeningToUIEvents()
    {
        base.BeginListeningToUIEvents();
        HandleBeginListeningToUIEvents();
    }

    protected override void ReloadTableData()
    {
        if (UIRoot == null)
        {
            return;
        }

        // Reload reuses the page index currently selected in the root.
        ChangeSocialPage(UIRoot.PageSelected);
    }

    void HandleBeginListeningToUIEvents()
    {
        if (UIRoot == null)
        {
            return;
        }

        UIRoot.SocialDropDownSelectionChanged += UIControllerUIDropDownMenuChanged;
        UIRoot.FriendSelected += FriendWasSelected;
        UIRoot.GroupSelected += GroupWasSelected;
        UIRoot.FriendSendButtonPressed += FriendSendButtonWasSelected;
        UIRoot.GroupSendButtonPressed += GroupSendButtonWasSelected;

        // The dropdown is set up only after the handlers are attached, so any selection change
        // raised during setup is already handled.
        UIRoot.SetupDropDownMenu();
    }

    void UIControllerUIDropDownMenuChanged(SocialUIRoot controller, int index)
    {
        MusicController.SharedController.PlayMenuSelectSFX();

        ChangeSocialPage(index);
    }

    public void ChangeSocialPage(int index)
    {
        // Both the dropdown handler and ReloadTableData pass their index straight through to the
        // root here.
        UIRoot.ReloadItemsData(index);
    }

    void FriendWasSelected(SocialUIRoot root, SocialUIUserController friend)
    {
        if (root == null || friend == null)
        {
            return;
        }

        MusicController.SharedController.PlayMenuSelectSFX();

        root.ShowTableDetail(friend);
    }

    void GroupWasSelected(SocialUIRoot root, SocialUIGroupController group)
    {
        if (root == null || group == null)
        {
            return;
        }

        MusicController.SharedController.PlayMenuSelectSFX();

        root.ShowTableDetail(group);
    }

    void FriendSendButtonWasSelected(SocialUIRoot root, SocialFriendsUIPageController page, SocialUIUserController friend, ChatMessage message)
    {
        if (root == null || page == null || message == null || friend == null)
        {
            return;
        }

        MusicController.SharedController.PlayMenuSelectSFX();

        // The message is added before the detail is shown again, so the refreshed detail can
        // include it; a null root, page, friend or message drops the send.
        Controller.AddMessageToFriendChat(message);
        root.ShowTableDetail(friend);
    }

    void GroupSendButtonWasSelected(SocialUIRoot root, SocialGroupsUIPageController page, SocialUIGroupController group, ChatMessage message)
    {
        if (root == null || page == null || message == null || group == null)
        {
            return;
        }

        MusicController.SharedController.PlayMenuSelectSFX();

        // Same order as for friends: add to the group chat first, then show the group detail
        // again.
        Controller.AddMessageToGroupChat(message);
        root.ShowTableDetail(group);
    }

    protected override void EndListeningToUIEvents()
    {
        base.EndListeningToUIEvents();
        HandleEndListeningToUIEvents();
    }

    void HandleEndListeningToUIEvents()
    {
        if (UIRoot == null)
        {
            return;
        }

        // Removes the same five handlers that were attached; the dropdown setup is not undone.
        UIRoot.SocialDropDownSelectionChanged -= UIControllerUIDropDownMenuChanged;
        UIRoot.FriendSelected -= FriendWasSelected;
        UIRoot.GroupSelected -= GroupWasSelected;
        UIRoot.FriendSendButtonPressed -= FriendSendButtonWasSelected;
        UIRoot.GroupSendButtonPressed -= GroupSendButtonWasSelected;
    }
}
