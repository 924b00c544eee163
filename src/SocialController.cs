/*
 * Scene singleton that keeps friend and group chat messages in two lists, wraps two list objects
 * in ChildComponentList views of User and Group components, and holds the current user. Messages
 * are stored by appending and are fetched per chat id as filtered, newest-first copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialController : MonoBehaviour {
  public const string PrefabName = "Social Controller";
  private static SocialController sharedController;

  [SerializeField]
  private List<ChatMessage> friendChatMessages;
  [SerializeField]
  private List<ChatMessage> chatsChatMessages;
  [SerializeField]
  private GameObject friendsList;
  private ChildComponentList<User> friends;
  [SerializeField]
  private GameObject chatsList;
  private ChildComponentList<Group> chats;
  [SerializeField]
  private User currentUser;

  public static SocialController SharedController {
    get {
      // Loads the prefab named PrefabName on first access, and again after the cached instance is
      // destroyed, because a destroyed Unity object compares equal to null.
      if (!IsSharedControllerCreated) {
        sharedController = SingletonUtility.LoadSingleton<SocialController>(PrefabName);
      }
      return sharedController;
    }
  }

  public static bool IsSharedControllerCreated {
    get { return sharedController != null; }
  }

  public List<ChatMessage> FriendChatMessages {
    get { return friendChatMessages; }
  }

  public List<ChatMessage> ChatsChatMessages {
    get { return chatsChatMessages; }
  }

  public GameObject FriendsList {
    get { return friendsList; }
  }

  public ChildComponentList<User> Friends {
    // Built lazily on first access; if friendsList is unassigned, the null result is not cached,
    // so each later access tries again.
    get { return friends ?? (friends = LoadFriends()); }
  }

  private ChildComponentList<User> LoadFriends() {
    if (friendsList == null) {
      return null;
    }
    return new ChildComponentList<User>(friendsList, true);
  }

  public GameObject ChatsList {
    get { return chatsList; }
  }

  public ChildComponentList<Group> Chats {
    get { return chats ?? (chats = LoadChats()); }
  }

  private ChildComponentList<Group> LoadChats() {
    if (chatsList == null) {
      return null;
    }
    return new ChildComponentList<Group>(chatsList, true);
  }

  public User CurrentUser {
    get { return currentUser; }
  }

  /// <summary>
  /// Returns a new list, so the stored list keeps its original order.
  /// </summary>
  public List<ChatMessage> GetFriendMessageFromId(string id) {
    List<ChatMessage> messages = new List<ChatMessage>();
    foreach (var message in FriendChatMessages) {
      if (message.ChatId == id) {
        messages.Add(message);
      }
    }
    // Sorts descending by DateTicks: ticks 5, 9, 7 come back as 9, 7, 5, putting the newest
    // message first.
    messages.Sort((p1, p2) => p2.DateTicks.CompareTo(p1.DateTicks));

    return messages;
  }

  public List<ChatMessage> GetChatMessageFromId(string id) {
    List<ChatMessage> messages = new List<ChatMessage>();
    foreach (var message in ChatsChatMessages) {
      if (message.ChatId == id) {
        messages.Add(message);
      }
    }
    messages.Sort((p1, p2) => p2.DateTicks.CompareTo(p1.DateTicks));
    
    return messages;
  }

  /// <summary>
  /// Appends with no ordering or duplicate check; ordering is applied only when messages are
  /// fetched.
  /// </summary>
  public void AddMessageToGroupChat(ChatMessage message) {
    ChatsChatMessages.Add(message);
  }

  public void AddMessageToFriendChat(ChatMessage message) {
    FriendChatMessages.Add(message);
  }
}
