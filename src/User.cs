/*
 * Scene component holding one user's profile data in serialized fields, exposed through getters
 * only, so the values come from Unity serialization or the Inspector and cannot be changed through
 * this class.
 */
using UnityEngine;

public class User : MonoBehaviour {

	[SerializeField] private string username;
	[SerializeField] private string firstName;
	[SerializeField] private string imageName;
	[SerializeField] private int age;
	[SerializeField] private string chatId;
	[SerializeField] private string state;

	public string Username {
		get {
			return username;
		}
	}

	public string FirstName {
		get {
			return firstName;
		}
	}

	public string ImageName {
		get {
			return imageName;
		}
	}

	public int Age {
		get {
			return age;
		}
	}

	public string ChatId {
		get {
			return chatId;
		}
	}

	public string State {
		get {
			return state;
		}
	}
}
