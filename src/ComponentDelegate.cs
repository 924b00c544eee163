using UnityEngine;

/// <summary>
/// A component and the name of a method on it, set in the inspector; SendMessage calls that
/// method on every script of the component's object.
/// </summary>
[System.Serializable]
public class ComponentDelegate
{
	#region - Editor Fields -

	[SerializeField]
	private Component target;

	[SerializeField]
	private string methodName;

	#endregion

	#region - Instance Methods -

	/// <summary>
	/// An entry with no target or no method name sends nothing.
	/// </summary>
	public void SendMessage(SendMessageOptions options)
	{
		if(target == null || string.IsNullOrEmpty(methodName))
			return;

		target.SendMessage(methodName, null, options);
	}

	#endregion
}
