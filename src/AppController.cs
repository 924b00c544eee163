using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * This object is the "master" of the app. All scene transitions are controled by this object.
 * All scene's can trigger events (or send messages) on this centeral controller. The controller
 * itself is a singleton which is created in the first scene. That's how you create this object.
 * Place the prefab AppController onto the first scene. And then you reference the controller by
 * calling: AppController.SharedController
 */
public class AppController : MonoBehaviour
{
	#region Constants

	public const string AppControllerPrefabName = "App Controller";

	#endregion

	#region Static Singleton Instance

	/**
	 * This is a singleton object, so this is a pointer to the singleton.
	 */
	private static AppController sharedController;

	#endregion

	#region Events

	/// <summary>
	/// Raised before every scene load, whether sync, async or additive, and only when a config
	/// exists.
	/// </summary>
	public event Action<AppController, SceneConfig> WillLoadScene;

	#endregion

	#region Editor Inspector Properties
	
	[SerializeField]
	private SceneConfig.Scenes nextScene;

	[SerializeField]
	private List<SceneConfig> sceneConfigs;

	#endregion

	#region Local Properties

	private Stack<SceneConfig.Scenes> sceneStack;

	#endregion

	#region Singleton Accessors

	public static AppController SharedController
	{
		get
		{
			if (!IsSharedControllerCreated)
			{
				// Creating it here means any caller can get the controller even if the first scene
				// did not place the prefab.
				sharedController = SingletonUtility.LoadSingleton<AppController> (AppControllerPrefabName);
			}

			return sharedController;
		}
	}

	public static bool IsSharedControllerCreated
	{
		get
		{
			return sharedController != null;
		}
	}

	#endregion

	#region Scene Change Accessors

	public SceneConfig.Scenes NextScene
	{
		get
		{
			return nextScene;
		}
	}

	#endregion

	#region SceneConfig Accessors

	public List<SceneConfig> SceneConfigs
	{
		get
		{
			return sceneConfigs;
		}
	}

	public Stack<SceneConfig.Scenes> SceneStack
	{
		get
		{
			if (sceneStack == null)
			{
				sceneStack = new Stack<SceneConfig.Scenes>();
			}

			return sceneStack;
		}
	}

	#endregion

	#region MonoBehaviour

	/**
	 * This method is invoked when the AppController prefab is created. Since it's marked
	 * DontDestroyOnLoad, this method only executes once on the first scene.
	 */
	public void Awake ()
	{
		/**
		 * Don't destroy this object ever.
		 */
		DontDestroyOnLoad (gameObject);

		// The network is initialized first; sign-in starts only once the Initialized event has
		// fired.
		InitializeGameNetwork();

		/**
		 * Don't forget to initialize the store controller!
		 */
		StoreController.SharedController.Initialize();

		/**
		 * The first scene does not have a game object with a listener on it (the app controller taks that role) so it
		 * needs to initiate the next scene.
		 */
		if (Application.loadedLevel == 0)
		{
			LoadScene (NextScene);
		}
	}

	public void Update ()
	{
		
	}

	/// <summary>
	/// When no GameNetwork instance exists, startup goes on without sign-in.
	/// </summary>
	private void InitializeGameNetwork ()
	{
		GameNetwork gameNetwork = GameNetwork.Instance;

		if (gameNetwork == null)
		{
			return;
		}

		gameNetwork.Initialized += GameNetworkInitialized;

		gameNetwork.Initialize();
	}

	private void GameNetworkInitialized (GameNetwork gameNetwork)
	{
		if (gameNetwork == null)
		{
			return;
		}

		// Each handler unsubscribes itself after its first call, so it runs only once.
		gameNetwork.Initialized -= GameNetworkInitialized;

		AuthenticateGameNetworkPlayer (gameNetwork);
	}

	private void AuthenticateGameNetworkPlayer (GameNetwork gameNetwork)
	{
		gameNetwork.LocalPlayerAuthenticated += GameNetworkLocalPlayerAuthenticated;

		gameNetwork.AuthenticateLocalPlayer();
	}

	private void GameNetworkLocalPlayerAuthenticated (GameNetwork gameNetwork)
	{
		if (gameNetwork == null)
		{
			return;
		}

		gameNetwork.LocalPlayerAuthenticated -= GameNetworkLocalPlayerAuthenticated;
	}

	#endregion

	#region Scene Changes

	/// <summary>
	/// Returns the first config that matches, or null when none matches or the list is not set.
	/// </summary>
	public SceneConfig GetSceneConfig (SceneConfig.Scenes scene)
	{
		if (SceneConfigs == null)
		{
			return null;
		}

		foreach (SceneConfig config in SceneConfigs)
		{
			if (config.Scene == scene)
			{
				return config;
			}
		}

		return null;
	}

	public void LoadScene (SceneConfig.Scenes scene)
	{
		LoadScene (GetSceneConfig (scene));
	}

	public void LoadScene (SceneConfig sceneConfig)
	{
		if (sceneConfig == null)
		{
			return;
		}

		EventUtilities.Notify<AppController, SceneConfig> (WillLoadScene, this, sceneConfig);

		sceneConfig.Load();
	}

	public AsyncOperation LoadSceneAsync (SceneConfig.Scenes scene)
	{
		return LoadSceneAsync (GetSceneConfig (scene));
	}

	public AsyncOperation LoadSceneAsync (SceneConfig sceneConfig)
	{
		if (sceneConfig == null)
		{
			return null;
		}

		EventUtilities.Notify<AppController, SceneConfig> (WillLoadScene, this, sceneConfig);

		return sceneConfig.LoadAsync();
	}

	public AsyncOperation LoadSceneAdditiveAsync (SceneConfig.Scenes scene, string suffix)
	{
		return LoadSceneAdditiveAsync (GetSceneConfig (scene), suffix);
	}

	public AsyncOperation LoadSceneAdditiveAsync (SceneConfig sceneConfig, string suffix)
	{
		if (sceneConfig == null)
		{
			return null;
		}

		EventUtilities.Notify<AppController, SceneConfig> (WillLoadScene, this, sceneConfig);

		return sceneConfig.LoadAdditiveAsync (suffix);
	}

	public void PushScene (SceneConfig.Scenes scene)
	{
		SceneStack.Push (scene);
	}

	/// <summary>
	/// An empty stack falls back to MainMenu, so a pop always loads some scene.
	/// </summary>
	public void PopScene ()
	{
		SceneConfig.Scenes scene = SceneConfig.Scenes.MainMenu;

		if (SceneStack.Count > 0)
		{
			scene = SceneStack.Pop();
		}

		LoadScene (scene);
	}

	public SceneConfig.Scenes PeekScene ()
	{
		if (SceneStack.Count <= 0)
		{
			return SceneConfig.Scenes.MainMenu;
		}

		return SceneStack.Peek();
	}

	#endregion
}
