// Stand-in for the NGUI library (not the real library): only the members the game's scripts use.
// It keeps their state and draws nothing.
using UnityEngine;

/// <summary>
/// No language files are loaded, so every key is its own text.
/// </summary>
public static class Localization
{
	private static string mLanguage = "English";

	public static string language
	{
		get { return mLanguage; }
		set { mLanguage = value; }
	}

	public static string Get(string key)
	{
		return key;
	}

	public static string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}
}

public static class NGUITools
{
	/// <summary>
	/// Instantiates the prefab under the parent, with local position zeroed and scale one.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = new Vector3(0f, 0f, 0f);
			t.localScale = new Vector3(1f, 1f, 1f);
		}
		return go;
	}

	/// <summary>
	/// A game object is taken out of its parent at once, since Destroy only takes effect later.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
		}
		Object.Destroy(obj);
	}
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject dragged;
	}

	/// <summary>
	/// No input is read, so this one touch is always the current one.
	/// </summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	/// <summary>
	/// There is no screen, so it is taken to be manualHeight pixels high: one pixel per unit.
	/// </summary>
	public float pixelSizeAdjustment
	{
		get { return 1f; }
	}
}

public class UIAnchor : MonoBehaviour
{
}
