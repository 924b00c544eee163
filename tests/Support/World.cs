using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A fresh start for each test in the one test process: the engine's objects and scenes, the game's
/// singletons and flags, and the stand-ins' kept state (player prefs, Play Games store, billing).
/// </summary>
public static class World
{
	public static string PrefsFolder { get; private set; }

	public static void Reset ()
	{
		Launch (Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N")));
	}

	/// <summary>
	/// A new launch of the app on the same saved files, as after a restart: fresh engine objects and
	/// game statics, the player prefs and Play Games store kept.
	/// </summary>
	public static void Restart ()
	{
		Launch (PrefsFolder);
	}

	private static void Launch (string prefsFolder)
	{
		EngineHost.Reset ();
		EngineHost.FrameTime = 0.1f;
		Assembly game = typeof (AppController).Assembly;
		foreach (Type type in game.GetTypes ().Where (t => t.Namespace == null || t.Namespace == "Prime31"))
		{
			foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (field.IsLiteral || type.ContainsGenericParameters)
				{
					continue;
				}
				if (field.FieldType == typeof (bool) || typeof (UnityEngine.Object).IsAssignableFrom (field.FieldType))
				{
					if (!field.IsInitOnly)
					{
						field.SetValue (null, field.FieldType == typeof (bool) ? (object)false : null);
					}
				}
				else if (field.IsInitOnly && field.GetValue (null) is IList)
				{
					((IList)field.GetValue (null)).Clear ();
				}
			}
		}
		PrefsFolder = prefsFolder;
		Environment.SetEnvironmentVariable ("UNITY_PLAYERPREFS_DIR", PrefsFolder);
		Environment.SetEnvironmentVariable ("PLAYGAMES_STORE_DIR", Path.Combine (PrefsFolder, "playgames"));
		PlayerPrefs.Reload ();
		Prime31.PlayGameServices.TestSetLocalPlayer ("player1", "Player 1");
	}
}
