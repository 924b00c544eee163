/*
 * Drives the main menu scene end to end. Each test resets the world and starts MainMenuScene at an
 * account level, then presses buttons through controller methods as the UI would. It advances the
 * engine with EngineHost.RunFrames and checks which views are active, the label texts, the shared
 * match config, the loaded level and the saved account. Most tests end by asserting that
 * EngineHost.Exceptions is empty, so an exception thrown in any frame they ran fails them. Private
 * helpers open the social tab, read chat texts, end a match through a private delegate and build
 * line-capped labels.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TabsShowOneViewAtATimeAndTheDropDownSwitchesThePage ()
	{
		World.Reset ();
		MainMenu menu = MainMenuScene.Start (PlayerAccount.AccountLevel.Unlocked);
		// On start the Play News view is the one shown, with Social still hidden.
		Assert.True (menu.PlayNews.gameObject.activeSelf);

		// The tab press hides Play News and shows Social at full alpha at once, before any frame
		// has run.
		menu.PressTab (MenuViewSet.SocialMenu);
		Assert.False (menu.PlayNews.gameObject.activeSelf);
		Assert.True (menu.Social.gameObject.activeSelf);
		Assert.Equal (1f, menu.Social.Panel.alpha);
		// Three frames run before the friends table is read; it is then expected to list anna and
		// ben in that order.
		EngineHost.RunFrames (3);
		Assert.Equal (new[] { "anna", "ben" }, menu.Friends.FriendsTable.Cells.Components.Select (c => c.UsernameLabel.text));

		menu.Social.DropDownOptions.DropDownButtonPressed ();
		// Opening the drop-down and pressing its second cell, index 1, swaps Friends for Groups
		// without running a frame.
		menu.Social.DropDownOptions.Grid.GetComponentsInChildren<UIDropDownCellController> ()[1].ButtonWasPressed ();
		Assert.False (menu.Friends.gameObject.activeSelf);
		Assert.True (menu.Groups.gameObject.activeSelf);
		Assert.Equal ("Clan", menu.Groups.GroupsTable.Cells[0].NameLabel.text);

		// Escape on the main menu is expected to request quit once one frame has processed the
		// key.
		EngineHost.PressKey (KeyCode.Escape);
		EngineHost.RunFrames (1);
		Assert.True (EngineHost.QuitRequested);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void QuickmatchSetsItsConfigShowsTheLoadingRootAndLoadsPlay ()
	{
		World.Reset ();
		MainMenu menu = MainMenuScene.Start (PlayerAccount.AccountLevel.Unlocked);

		// The quickmatch press sets the shared config and swaps the tab bar for the loading root
		// before any frame; the Play level is loaded only after one frame.
		menu.PlayNews.OnQuickmatchPlayPressed ();
		Assert.Same (menu.Quickmatch, MatchController.SharedController.MatchConfig);
		Assert.True (menu.TabBar.LoadingRoot.gameObject.activeSelf);
		Assert.False (menu.TabBar.TabBarRoot.gameObject.activeSelf);
		Assert.False (menu.PlayNews.gameObject.activeSelf);
		EngineHost.RunFrames (1);
		Assert.Equal ("Play", Application.loadedLevelName);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void PracticeLoadsTheTutorialOfTheAccountLevel ()
	{
		World.Reset ();
		// With AccountLevel.None, practice is expected to choose the BasicsTutorial config and
		// level.
		MainMenu menu = MainMenuScene.Start (PlayerAccount.AccountLevel.None);

		menu.PlayNews.OnPracticePlayPressed ();
		EngineHost.RunFrames (1);
		Assert.Same (menu.BasicsTutorial, MatchController.SharedController.MatchConfig);
		Assert.Equal ("BasicsTutorial", Application.loadedLevelName);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AWonStoryMissionIsCompletedAndTheNextUnlockedAndSaved ()
	{
		World.Reset ();
		MainMenu menu = MainMenuScene.Start (PlayerAccount.AccountLevel.Unlocked);
		menu.PlayNews.OnStoryPlayPressed ();
		EngineHost.RunFrames (1);
		// Cells[0] is the first mission, which the detail names mission_1 and which can be played
		// on an Unlocked account.
		menu.Story.ItemTable.Cells[0].ButtonWasPressed ();
		Assert.Equal ("mission_1", menu.Story.DetailController.ItemName.text);

		menu.Story.DetailController.OnPlayMissionPressed ();
		EngineHost.RunFrames (2);
		Assert.Equal ("Play", Application.loadedLevelName);
		Assert.Same (menu.Missions[0].Mission, MatchController.SharedController.MatchConfig);
		// Reporting a win on the match instance under the shared controller, and then two frames,
		// leads to a saved account with mission 0 completed and mission 1 unlocked.
		EndMatch (MatchController.SharedController.GetComponentInChildren<MatchConfig> (), true);
		EngineHost.RunFrames (2);

		PlayerAccount saved = MenuScene.SavedAccount ();
		Assert.True (saved.GetStoryMissionEntry (menu.Missions[0]).Completed);
		Assert.True (saved.GetStoryMissionEntry (menu.Missions[1]).Unlocked);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ALockedMissionHasNoPlayButton ()
	{
		World.Reset ();
		MainMenu menu = MainMenuScene.Start (PlayerAccount.AccountLevel.Unlocked);
		menu.PlayNews.OnStoryPlayPressed ();
		EngineHost.RunFrames (1);

		// Cells[1] is a locked mission: its cell shows the unlock icon and the detail hides Play.
		menu.Story.ItemTable.Cells[1].ButtonWasPressed ();
		Assert.Equal ("mission_2", menu.Story.DetailController.ItemName.text);
		Assert.True (menu.Story.ItemTable.Cells[1].UnlockIcon.gameObject.activeSelf);
		Assert.False (menu.Story.DetailController.PlayButton.gameObject.activeSelf);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ANewsCellShowsItsItemAndOpensItsDetailUntilClosed ()
	{
		World.Reset ();
		MainMenu menu = MainMenuScene.Start (PlayerAccount.AccountLevel.Unlocked);
		// Cells[1] shows the news item whose title key and sprite both carry index 1.
		NewsItemCellUIController cell = menu.PlayNews.ItemTable.Cells[1];
		Assert.Equal ("News_Title_1", cell.TitleLabel.text);
		Assert.Equal ("news_1", cell.ImageSprite.spriteName);

		cell.ButtonWasPressed ();
		var detail = UnityEngine.Object.FindObjectOfType<NewsDetailUIRoot> ();
		Assert.Equal ("News_Title_1", detail.TitleLabel.text);
		Assert.Equal ("News_Description_1", detail.DescriptionLabel.text);
		detail.OnCloseButtonPressed ();
		EngineHost.RunFrames (1);
		// Unity's overloaded == compares a destroyed object equal to null, so this checks that the
		// close press and one frame destroyed the detail.
		Assert.True (detail == null);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void SendingToAFriendAddsTheMessageToItsChatAndRedrawsIt ()
	{
		World.Reset ();
		MainMenu menu = SocialMenu ();
		menu.Friends.FriendsTable.Cells[0].ButtonWasPressed ();
		Assert.Equal ("anna", menu.Friends.ChatTitleLabel.text);
		Assert.Equal (new[] { "Hi" }, Messages (menu.Friends.ChatTable));

		menu.Friends.ChatTextInput.value = "Hello";
		menu.Friends.SendButtonWasPressed ();
		// The sent message comes first, above the existing Hi, and is authored by me.
		Assert.Equal (new[] { "Hello", "Hi" }, Messages (menu.Friends.ChatTable));
		Assert.Equal ("me", menu.Friends.ChatTable.Cells[0].AuthorLabel.text);
		// The message shows the time it was sent.
		Assert.InRange (DateTime.Parse (menu.Friends.ChatTable.Cells[0].DateLabel.text), DateTime.Now.AddSeconds (-5), DateTime.Now);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void SendingToAGroupAddsTheMessageToItsChatBesideItsMembers ()
	{
		World.Reset ();
		MainMenu menu = SocialMenu ();
		menu.Social.DropDownOptions.DropDownButtonPressed ();
		menu.Social.DropDownOptions.Grid.GetComponentsInChildren<UIDropDownCellController> ()[1].ButtonWasPressed ();
		EngineHost.RunFrames (1);
		menu.Groups.GroupsTable.Cells[0].ButtonWasPressed ();
		Assert.Equal ("Clan", menu.Groups.ChatTitleLabel.text);
		Assert.Equal (new[] { "anna", "ben" }, menu.Groups.MembersTable.Cells.Components.Select (c => c.UsernameLabel.text));

		menu.Groups.ChatTextInput.value = "Go";
		menu.Groups.SendButtonWasPressed ();
		Assert.Equal (new[] { "Go", "Ready?" }, Messages (menu.Groups.ChatTable));
		Assert.InRange (DateTime.Parse (menu.Groups.ChatTable.Cells[0].DateLabel.text), DateTime.Now.AddSeconds (-5), DateTime.Now);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AnEmptyMessageIsNotSent ()
	{
		World.Reset ();
		MainMenu menu = SocialMenu ();
		menu.Friends.FriendsTable.Cells[0].ButtonWasPressed ();

		menu.Friends.ChatTextInput.value = "";
		menu.Friends.SendButtonWasPressed ();
		// The shared friend chat list keeps a count of 2 and the table still shows only Hi, so the
		// empty send added nothing.
		Assert.Equal (2, SocialController.SharedController.FriendChatMessages.Count);
		Assert.Equal (new[] { "Hi" }, Messages (menu.Friends.ChatTable));
	}

	[Fact]
	public void ALineCapDropsOnlyTheLinesOverItsMaximum ()
	{
		World.Reset ();
		UILabel top = null, bottom = null;
		// The labels are made inside EngineHost.Build, so they reach the test through captured
		// locals.
		EngineHost.Build (() =>
		{
			top = Capped (UILabelLineCap.ClampMode.Top);
			bottom = Capped (UILabelLineCap.ClampMode.Bottom);
		});
		// Both labels get the same three lines; after a frame, Top clamping drops the first line
		// and Bottom clamping drops the last.
		top.text = bottom.text = "a\nb\nc";

		EngineHost.RunFrames (1);
		Assert.Equal ("b\nc", top.text);
		Assert.Equal ("a\nb", bottom.text);
	}

	/// <summary>
	/// Starts an unlocked menu, presses Social and runs three frames so the friends table is filled
	/// before the caller uses it.
	/// </summary>
	private static MainMenu SocialMenu ()
	{
		MainMenu menu = MainMenuScene.Start (PlayerAccount.AccountLevel.Unlocked);
		menu.PressTab (MenuViewSet.SocialMenu);
		EngineHost.RunFrames (3);
		return menu;
	}

	private static string[] Messages (SocialUIChatTableController chat)
	{
		// Gives the message texts of the chat cells in table order, newest first as the send tests
		// expect.
		return chat.Cells.Components.Select (c => c.MessageTextLabel.text).ToArray ();
	}

	/// <summary>What the match instance's gameplay controller reports at the end of a match.</summary>
	private static void EndMatch (MatchConfig match, bool playerWon)
	{
		// MatchIsEnded is a private delegate field of MatchConfig, read by reflection and invoked
		// with the match and the outcome; if no such field exists, GetField returns null and this
		// line throws.
		var ended = (Action<MatchConfig, bool>)typeof (MatchConfig).GetField ("MatchIsEnded", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (match);
		ended (match, playerWon);
	}

	private static UILabel Capped (UILabelLineCap.ClampMode clamp)
	{
		// Builds a GameObject with the line cap, sets its private clamp mode and a
		// maxNumberOfLines of 1 through Set, and returns the label it exposes.
		return new GameObject ("Capped").AddComponent<UILabelLineCap> ().Set ("clamp", clamp).Set ("maxNumberOfLines", 1).Label;
	}
}
