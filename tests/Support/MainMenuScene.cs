/*
 * Builds the MainMenu scene for tests the way its scene file would hold it, then starts the app
 * and waits for the menu. Start registers the menu singletons, the first scene and three scene
 * callbacks, then loads the first scene; the MainMenu callback runs Build, which creates the
 * catalog, news and social singletons, the tab bar toggles and the five view roots, and only last
 * assigns menu.TabBar, the field Start polls. Components are wired by setting their fields by name
 * with Set. PressTab on the returned MainMenu then imitates NGUI's tab taps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Objects;

/// <summary>
/// The MainMenu scene as its scene file would hold it: the tab bar and its five view roots (Play
/// News with the news table and the story missions view, Social with its drop-down, friends and
/// groups pages; Store, Collection and Options bare), the loading root, MenuScene.Catalog (the
/// archive, match controller and story missions controller, whose two missions get a story match
/// config each), and the "News Container" (two items) and "Social Controller" (two friends, one
/// group) singletons.
/// </summary>
public class MainMenu
{
	public TabBarUIController TabBar;
	/// <summary>
	/// Filled by View&lt;T&gt;, one entry per MenuViewSet; Build turns every entry into the tab
	/// bar's MenuViewConfig list.
	/// </summary>
	public readonly Dictionary<MenuViewSet, MenuViewRoot> Views = new Dictionary<MenuViewSet, MenuViewRoot> ();
	public PlayNewsUIRoot PlayNews;
	public StoryMissionUIController Story;
	public List<StoryMissionItem> Missions;
	public SocialUIRoot Social;
	public SocialFriendsUIPageController Friends;
	public SocialGroupsUIPageController Groups;
	public MatchConfig Quickmatch;
	public MatchConfig BasicsTutorial;

	/// <summary>What NGUI does on a tab tap: the tapped toggle turns on, the others off, and its handler is called.</summary>
	public void PressTab (MenuViewSet view)
	{
		TabBarUIRoot root = TabBar.TabBarRoot;
		for (int i = 0; i < root.Toggles.Count; i++)
		{
			// The toggle index is the view's value minus one. For a view whose value is 3, toggle
			// 2 ("Play News" in Build's order) turns on and every other toggle turns off.
			root.Toggles[i].value = i == (int)view - 1;
		}
		// This handler array must stay in the same order as the toggles Build creates. A view
		// value of 0 or above 5 leaves every toggle off here, then throws on the array index.
		new Action[] { root.OnStoreTabPressed, root.OnCollectionTabPressed, root.OnPlayNewsTabPressed, root.OnSocialTabPressed, root.OnOptionsTabPressed }[(int)view - 1] ();
	}
}

public static class MainMenuScene
{
	/// <summary>
	/// Starts the app at the first scene with the account at the given level and runs frames until
	/// the menu shows its first view and its table has loaded. Play and the basics tutorial are
	/// registered empty but for a bare GameplayController in Play.
	/// </summary>
	public static MainMenu Start (PlayerAccount.AccountLevel level)
	{
		// All registrations must be in place before LoadLevel, since the first scene moves on to
		// MainMenu and the scene callbacks build what each scene needs.
		MenuScene.RegisterSingletons ();
		FirstScene.Register ();
		var menu = new MainMenu ();
		EngineHost.RegisterScene ("MainMenu", (int)SceneConfig.Scenes.MainMenu, () =>
		{
			Build (menu);
			// The level is set inside the same callback, after Build, so it is in place before the
			// first frame of MainMenu runs.
			PlayerAccountController.SharedController.Level = level;
		});
		// Play gets only a bare GameplayController; BasicsTutorial gets an empty scene.
		EngineHost.RegisterScene ("Play", (int)SceneConfig.Scenes.Play, () => new GameObject ("Gameplay Controller").AddComponent<GameplayController> ());
		EngineHost.RegisterScene ("BasicsTutorial", (int)SceneConfig.Scenes.BasicsTutorial, () => { });

		Application.LoadLevel (FirstScene.Name);
		// TabBar stays null until the MainMenu callback has run Build, so the null check comes
		// before reading CurrentView; the wait has a limit of 100.
		EngineHost.RunUntil (() => menu.TabBar != null && menu.TabBar.CurrentView != MenuViewSet.None, 100);
		// The three extra frames let the first view's table load after the view is chosen.
		EngineHost.RunFrames (3);
		return menu;
	}

	private static void Build (MainMenu menu)
	{
		MenuScene.Catalog ();
		// The missions come from the story missions controller that Catalog created, so Catalog
		// must run first.
		menu.Missions = StoryMissionsController.SharedController.StoryMissionItems;
		foreach (StoryMissionItem mission in menu.Missions)
		{
			// Each mission gets its own StoryMatchConfig prefab, named by the mission's identifier
			// and in the Story category.
			mission.Set ("mission", MatchConfigPrefab<StoryMatchConfig> (mission.Identifier, MatchConfig.MatchCategory.Story));
		}
		BuildNews ();
		BuildSocial ();

		var tabBarRoot = new GameObject ("Tab Bar").AddComponent<TabBarUIRoot> ();
		var toggles = new List<UIToggle> ();
		// The toggle order here is the order PressTab indexes and the order of its handler array.
		foreach (string tab in new[] { "Store", "Collection", "Play News", "Social", "Options" })
		{
			UIToggle toggle = Child<UIToggle> (tabBarRoot, tab);
			// Each toggle gets a BoxCollider alongside its UIToggle.
			toggle.gameObject.AddComponent<BoxCollider> ();
			toggles.Add (toggle);
		}
		tabBarRoot.Set ("toggles", toggles);

		// Each view root is created and registered first; BuildPlayNews and BuildSocialView then
		// fill it in through the fields on menu.
		menu.PlayNews = View<PlayNewsUIRoot> (menu, MenuViewSet.PlayNews);
		BuildPlayNews (menu);
		menu.Social = View<SocialUIRoot> (menu, MenuViewSet.SocialMenu);
		BuildSocialView (menu);
		View<MenuViewRoot> (menu, MenuViewSet.Store);
		View<MenuViewRoot> (menu, MenuViewSet.Collection);
		View<MenuViewRoot> (menu, MenuViewSet.Options);

		var views = new List<MenuViewConfig> ();
		foreach (KeyValuePair<MenuViewSet, MenuViewRoot> view in menu.Views)
		{
			views.Add (new MenuViewConfig ().Set ("view", view.Key).Set ("root", view.Value));
		}
		menu.TabBar = new GameObject ("Tab Bar Controller").AddComponent<TabBarUIController> ()
			.Set ("views", views)
			.Set ("tabBarRoot", tabBarRoot)
			.Set ("loadingRoot", Faded<LoadingUIRoot> (new GameObject ("Loading")));
	}

	private static void BuildNews ()
	{
		var container = new GameObject (NewsContainer.PrefabName).AddComponent<NewsContainer> ();
		var list = new GameObject ("News List");
		list.transform.parent = container.transform;
		// Creates two items, "News 0" and "News 1"; item i uses sprite "news_i" and the title and
		// description keys ending in i.
		for (int i = 0; i < 2; i++)
		{
			Child<NewsItem> (list, "News " + i).Set ("spriteName", "news_" + i).Set ("title", "News_Title_" + i).Set ("description", "News_Description_" + i);
		}
		container.Set ("newsList", list);
	}

	private static void BuildSocial ()
	{
		var social = new GameObject (SocialController.PrefabName).AddComponent<SocialController> ();
		var friends = new GameObject ("Friends");
		friends.transform.parent = social.transform;
		// Anna and ben are friends; the Clan group below reuses the same two User objects as its
		// members.
		User anna = Child<User> (friends, "anna").Set ("username", "anna").Set ("state", "Online").Set ("chatId", "chat_anna");
		User ben = Child<User> (friends, "ben").Set ("username", "ben").Set ("state", "Busy").Set ("chatId", "chat_ben");
		var groups = new GameObject ("Groups");
		groups.transform.parent = social.transform;
		Child<Group> (groups, "Clan").Set ("groupName", "Clan").Set ("chatId", "chat_clan").Set ("users", new List<User> { anna, ben });
		// Each friend chat and the group chat gets one message, with ticks 1, 2 and 3. The current
		// user "me" has no chatId.
		social.Set ("friendsList", friends).Set ("chatsList", groups)
			.Set ("currentUser", Child<User> (social, "me").Set ("username", "me").Set ("state", "Online"))
			.Set ("friendChatMessages", new List<ChatMessage> { Message ("chat_anna", "anna", "Hi", 1), Message ("chat_ben", "ben", "Yo", 2) })
			.Set ("chatsChatMessages", new List<ChatMessage> { Message ("chat_clan", "ben", "Ready?", 3) });
	}

	private static void BuildPlayNews (MainMenu menu)
	{
		NewsItemCellUIController newsCell = Cell<NewsItemCellUIController> ("News Cell");
		newsCell.Set ("imageSprite", Child<UISprite> (newsCell, "Image")).Set ("titleLabel", Child<UILabel> (newsCell, "Title")).Set ("descriptionLabel", Child<UILabel> (newsCell, "Description"));
		menu.PlayNews.Set ("itemTable", Table<NewsItemTableUIController, NewsItemCellUIController> (menu.PlayNews, "News Table", newsCell));

		// The news detail becomes a prefab rather than a scene object; the Play News controller
		// receives it as detailUIPrefab.
		var detail = new GameObject ("News Detail").AddComponent<NewsDetailUIRoot> ();
		detail.Set ("presentationTweeners", new List<UITweener> ()).Set ("imageSprite", Child<UISprite> (detail, "Image"))
			.Set ("titleLabel", Child<UILabel> (detail, "Title")).Set ("descriptionLabel", Child<UILabel> (detail, "Description"));
		EngineHost.Prefab (detail.gameObject);

		menu.Story = Child<StoryMissionUIController> (menu.PlayNews, "Story Missions");
		// The story missions view starts hidden.
		menu.Story.gameObject.SetActive (false);
		StoryMissionItemUIController missionCell = Cell<StoryMissionItemUIController> ("Mission Cell");
		missionCell.Set ("background", missionCell.GetComponent<UISprite> ()).Set ("titleLabel", Child<UILabel> (missionCell, "Title")).Set ("unlockIcon", Child<UISprite> (missionCell, "Lock"));
		StoryMissionDetailUIController missionDetail = Child<StoryMissionDetailUIController> (menu.Story, "Mission Detail");
		missionDetail.Set ("itemName", Child<UILabel> (missionDetail, "Name")).Set ("itemDescription", Child<UILabel> (missionDetail, "Description"))
			.Set ("playButton", Child<UIButton> (missionDetail, "Play")).Set ("background", Child<UISprite> (missionDetail, "Background"));
		// The mission detail also starts hidden.
		missionDetail.gameObject.SetActive (false);
		menu.Story.Set ("itemTable", Table<StoryMissionTableUIController, StoryMissionItemUIController> (menu.Story, "Mission Table", missionCell))
			.Set ("detailController", missionDetail).Set ("startingLabel", Child<UILabel> (menu.Story, "Starting"));

		// Quickmatch and the basics tutorial are empty config prefabs, only told apart by name and
		// category.
		menu.Quickmatch = MatchConfigPrefab<MatchConfig> ("Quickmatch", MatchConfig.MatchCategory.Quickmatch);
		menu.BasicsTutorial = MatchConfigPrefab<MatchConfig> ("Basics Tutorial", MatchConfig.MatchCategory.Tutorial);
		new GameObject ("Play News Controller").AddComponent<PlayNewsUIController> ()
			.Set ("uiRoot", menu.PlayNews).Set ("detailUIPrefab", detail).Set ("storyMissionController", menu.Story)
			.Set ("quickmatchConfig", menu.Quickmatch).Set ("basicsTutorialMatchConfig", menu.BasicsTutorial);
	}

	private static void BuildSocialView (MainMenu menu)
	{
		var dropDown = Child<IconLabelDropDownUIController> (menu.Social, "Drop Down");
		IconLabelDropDownCellUIController dropDownCell = Cell<IconLabelDropDownCellUIController> ("Drop Down Cell");
		// The drop-down cell is deactivated after Cell has already made it a prefab.
		dropDownCell.gameObject.SetActive (false);
		dropDownCell.Set ("imageSprite", Child<UISprite> (dropDownCell, "Icon")).Set ("titleLabel", Child<UILabel> (dropDownCell, "Title"))
			.Set ("background", dropDownCell.GetComponent<UISprite> ()).Set ("button", dropDownCell.gameObject.AddComponent<UIButton> ());
		UIJFGGrid grid = Child<UIJFGGrid> (dropDown, "Grid");
		grid.gameObject.AddComponent<TweenAlpha> ();
		dropDown.Set ("cellPrefab", dropDownCell).Set ("grid", grid).Set ("dropDownLabel", Child<UILabel> (dropDown, "Label"))
			.Set ("dropDownItems", new List<DropDownItem> { new DropDownItem ().Set ("title", "Social_Friends"), new DropDownItem ().Set ("title", "Social_Groups").Set ("index", 1) });

		// One chat cell prefab is shared by the chat tables of both social pages.
		SocialUIChatMessageController chatCell = Cell<SocialUIChatMessageController> ("Chat Cell");
		chatCell.Set ("backgroundSprite", Child<UISprite> (chatCell, "Background")).Set ("authorLabel", Child<UILabel> (chatCell, "Author"))
			.Set ("dateLabel", Child<UILabel> (chatCell, "Date")).Set ("messageTextLabel", Child<UILabel> (chatCell, "Message"));

		menu.Friends = Page<SocialFriendsUIPageController> (menu.Social, "Friends Page", chatCell);
		SocialUIUserController userCell = Cell<SocialUIUserController> ("User Cell");
		userCell.Set ("background", userCell.GetComponent<UISprite> ()).Set ("imageSprite", Child<UISprite> (userCell, "Image"))
			.Set ("usernameLabel", Child<UILabel> (userCell, "Username")).Set ("stateLabel", Child<UILabel> (userCell, "State"));
		SocialUICurrentUserController currentUser = Child<SocialUICurrentUserController> (menu.Friends, "Current User");
		currentUser.Set ("imageSprite", Child<UISprite> (currentUser, "Image")).Set ("usernameLabel", Child<UILabel> (currentUser, "Username")).Set ("stateLabel", Child<UILabel> (currentUser, "State"));
		menu.Friends.Set ("friendsTable", Table<SocialFriendsUIFriendsTableController, SocialUIUserController> (menu.Friends, "Friends Table", userCell))
			.Set ("currentUserView", currentUser);

		menu.Groups = Page<SocialGroupsUIPageController> (menu.Social, "Groups Page", chatCell);
		SocialUIGroupController groupCell = Cell<SocialUIGroupController> ("Group Cell");
		groupCell.Set ("background", groupCell.GetComponent<UISprite> ()).Set ("nameLabel", Child<UILabel> (groupCell, "Name"));
		SocialUIMemberController memberCell = Cell<SocialUIMemberController> ("Member Cell");
		memberCell.Set ("stateSprite", memberCell.GetComponent<UISprite> ()).Set ("usernameLabel", Child<UILabel> (memberCell, "Username"));
		menu.Groups.Set ("groupsTable", Table<SocialGroupsUIGroupsTableController, SocialUIGroupController> (menu.Groups, "Groups Table", groupCell))
			.Set ("membersTable", Table<SocialGroupsUIMembersTableController, SocialUIMemberController> (menu.Groups, "Members Table", memberCell));

		// The pages are listed Friends first, then Groups.
		menu.Social.Set ("pages", new List<UISocialPageController> { menu.Friends, menu.Groups }).Set ("dropDownOptions", dropDown);
		new GameObject ("Social UI Controller").AddComponent<SocialUIController> ().Set ("uiRoot", menu.Social);
	}

	/// <summary>A social page, hidden, with its chat input, chat view (hidden) holding the chat table, title and starting widget.</summary>
	private static T Page<T> (Component parent, string name, SocialUIChatMessageController chatCell) where T : UISocialPageController
	{
		// Each page gets a TweenAlpha and starts inactive.
		T page = Child<T> (parent, name);
		page.gameObject.AddComponent<TweenAlpha> ();
		page.gameObject.SetActive (false);
		UIInput input = Child<UIInput> (page, "Chat Input");
		// The input's label is assigned directly rather than through Set.
		input.label = Child<UILabel> (input, "Label");
		UIWidget chatView = Child<UIWidget> (page, "Chat View");
		// The chat view starts hidden, and the chat table is created inside it.
		chatView.gameObject.SetActive (false);
		return page.Set ("chatTextInput", input).Set ("chatView", chatView).Set ("chatTitleLabel", Child<UILabel> (page, "Chat Title"))
			.Set ("chatTable", Table<SocialUIChatTableController, SocialUIChatMessageController> (chatView, "Chat Table", chatCell))
			.Set ("startingWidget", Child<UIWidget> (page, "Starting"));
	}

	/// <summary>A hidden view root of the tab bar, its panel transparent until it fades in.</summary>
	private static T View<T> (MainMenu menu, MenuViewSet view) where T : MenuViewRoot
	{
		T root = Faded<T> (new GameObject (view.ToString ()));
		// Indexed assignment, so building the same view twice replaces the earlier root.
		menu.Views[view] = root;
		return root;
	}

	private static T Faded<T> (GameObject go) where T : MenuViewRoot
	{
		T root = go.AddComponent<T> ();
		// The panel starts fully transparent; the TweenAlpha below runs it from 0 up to 1.
		go.AddComponent<UIPanel> ().alpha = 0f;
		TweenAlpha fade = go.AddComponent<TweenAlpha> ();
		fade.from = 0f;
		fade.to = 1f;
		// The root is left inactive.
		go.SetActive (false);
		return root;
	}

	private static TTable Table<TTable, TCell> (Component parent, string name, TCell cellPrefab) where TTable : UITableController<TCell> where TCell : Component
	{
		TTable table = Child<TTable> (parent, name);
		// Each table gets its own UIPanel and TweenAlpha; its cells are created from cellPrefab.
		table.gameObject.AddComponent<UIPanel> ();
		table.gameObject.AddComponent<TweenAlpha> ();
		return table.Set ("cellPrefab", cellPrefab);
	}

	/// <summary>A cell prefab: the component on a sprite, since grids size every cell's widget.</summary>
	private static T Cell<T> (string name) where T : Component
	{
		var go = new GameObject (name);
		go.AddComponent<UISprite> ();
		// The object is made a prefab before T is added, so T is the last component on it, after
		// the sprite.
		EngineHost.Prefab (go);
		return go.AddComponent<T> ();
	}

	private static T MatchConfigPrefab<T> (string name, MatchConfig.MatchCategory category) where T : MatchConfig
	{
		T config = new GameObject (name).AddComponent<T> ();
		// The configs have an empty components list, and the category is the only other field set.
		config.Set ("category", category).Set ("matchConfigComponents", new List<MatchConfigComponent> ());
		EngineHost.Prefab (config.gameObject);
		return config;
	}

	private static ChatMessage Message (string chatId, string userId, string text, float ticks)
	{
		// The ticks are passed as a float into DateTicks, so the test messages sort in the order
		// 1, 2, 3.
		return new ChatMessage { ChatId = chatId, Userid = userId, Message = text, DateTicks = ticks };
	}
}
