using UnityEngine;

/// <summary>New objects under a parent, as a scene or prefab file nests them (shared by the test builders).</summary>
public static class Objects
{
	public static GameObject Child (GameObject parent, string name)
	{
		var child = new GameObject (name);
		child.transform.parent = parent.transform;
		return child;
	}

	public static GameObject Child (Component parent, string name)
	{
		return Child (parent.gameObject, name);
	}

	public static T Child<T> (GameObject parent, string name) where T : Component
	{
		return Child (parent, name).AddComponent<T> ();
	}

	public static T Child<T> (Component parent, string name) where T : Component
	{
		return Child (parent.gameObject, name).AddComponent<T> ();
	}
}
