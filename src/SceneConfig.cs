using System;
using UnityEngine;

[Serializable]
/**
 * The config file allows the scene to be changed with minimal effort on the caller.
 * Every scene in the game is defined here. The reference to the scene can be a global
 * identifier so that the caller doesn't need to update if the scene changes it's actual
 * identifier or name-space-path, etc.
 */
public class SceneConfig
{
	#region Scenes

	/// <summary>
	/// The values are explicit and stored in serialized configs, so existing numbers must not be
	/// renumbered; 3 is unused.
	/// </summary>
	public enum Scenes
	{
		None = 0,
		MainMenu = 1,
		Play = 2,
		BasicsTutorial = 4,
		LevelUpTutorial = 5,
		BlockSelectionTutorial = 6
	}

	#endregion

	#region Scene Properties

	[SerializeField]
	private Scenes scene;

	[SerializeField]
	private string name;

	[SerializeField]
	private AudioClip backgroundMusic;

	#endregion

	#region Scene Accessors

	public Scenes Scene
	{
		get
		{
			return scene;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public AudioClip BackgroundMusic
	{
		get
		{
			return backgroundMusic;
		}
	}

	#endregion

	#region Synchronous Scene Loading

	public void Load ()
	{
		// An empty name makes every load a no-op, or return null for the async forms.
		if (string.IsNullOrEmpty (Name))
		{
			return;
		}

		Application.LoadLevel (Name);
	}

	#endregion

	#region Asynchronous Scene Loading

	public AsyncOperation LoadAsync ()
	{
		if (string.IsNullOrEmpty (Name))
		{
			return null;
		}

		return Application.LoadLevelAsync (Name);
	}

	public AsyncOperation LoadAdditiveAsync (string suffix)
	{
		if (string.IsNullOrEmpty (Name))
		{
			return null;
		}

		string sceneName = Name;
		
		// The suffix is added to the scene name, for example "Play" + "_UI" loads "Play_UI".
		if (!string.IsNullOrEmpty (suffix))
		{
			sceneName += suffix;
		}

		return Application.LoadLevelAdditiveAsync (sceneName);
	}

	#endregion
}
