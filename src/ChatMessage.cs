/*
 * Serializable chat message record with its text, sender id, numeric timestamp and owning chat id,
 * each behind a plain read-write property.
 */
using UnityEngine;

[System.Serializable]
public class ChatMessage {

	[SerializeField] private string message;
	[SerializeField] private string userid;
	/// <summary>
	/// Larger values come first in SocialController's sorted message lists.
	/// </summary>
	[SerializeField] private double dateTicks;
	[SerializeField] private string chatId;

	public string Message {
		get {
			return message;
		}
		set {
			message = value;
		}
	}

	public string Userid {
		get {
			return userid;
		}
		set {
			userid = value;
		}
	}

	public double DateTicks {
		get {
			return dateTicks;
		}
		set {
			dateTicks = value;
		}
	}

	public string ChatId {
		get {
			return chatId;
		}
		set {
			chatId = value;
		}
	}

}
