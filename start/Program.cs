using UnityEngine;

/// <summary>
/// Plays Unity's part for the first scene: loads it and runs frames until MainMenu has loaded.
/// </summary>
public static class Program
{
	public static int Main ()
	{
		FirstScene.Register ();
		Application.LoadLevel (FirstScene.Name);
		bool loaded = EngineHost.RunUntil (() => Application.loadedLevelName == "MainMenu", 300);
		Debug.Log (loaded ? "MainMenu loaded" : "MainMenu did not load");
		return loaded ? 0 : 1;
	}
}
