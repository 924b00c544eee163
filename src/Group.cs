/*
 * Scene component holding a group's name, its member User components and a chat id, filled through
 * Unity serialization and exposed only through getters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Group : MonoBehaviour {

	[SerializeField] private string groupName;
	[SerializeField] private List<User> users;
	[SerializeField] private string chatId;

	public string GroupName {
		get {
			return groupName;
		}
	}

	public List<User> Users {
		get {
			return users;
		}
	}

	public string ChatId {
		get {
			return chatId;
		}
	}
}
