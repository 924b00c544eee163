// Stand-in for the Unity engine (UnityEngine), not the real library: application, time, input,
// resources, player prefs, logging, the web request and the components that would draw or play
// (audio, animation, cameras, renderers), which keep their state and draw or play nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent (Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum SystemLanguage
	{
		English = 10,
		Italian = 21
	}

	public static class Application
	{
		/// <summary>Host side: the language the device reports.</summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static int loadedLevel
		{
			get { return EngineHost.LoadedLevel; }
		}

		public static string loadedLevelName
		{
			get { return EngineHost.LoadedLevelName; }
		}

		/// <summary>The level loads at the end of the current frame.</summary>
		public static void LoadLevel (string name)
		{
			EngineHost.QueueLoad (name, false);
		}

		public static AsyncOperation LoadLevelAsync (string name)
		{
			return EngineHost.QueueLoad (name, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync (string name)
		{
			return EngineHost.QueueLoad (name, true);
		}

		public static void Quit ()
		{
			EngineHost.QuitRequested = true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		/// <summary>Host side: the screen the game would have.</summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Input
	{
		public static bool GetKeyDown (KeyCode key)
		{
			return EngineHost.IsKeyDown (key);
		}
	}

	public static class Resources
	{
		public static Object Load (string path)
		{
			return EngineHost.LoadResource (path);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		/// <summary>
		/// Internal in this stub, so game code cannot call it, unlike Unity, where Debug.LogError
		/// is public.
		/// </summary>
		internal static void LogError (object message)
		{
			Console.Error.WriteLine (message);
		}
	}

	/// <summary>
	/// Kept in a JSON file in the folder the setting UNITY_PLAYERPREFS_DIR names (default
	/// ~/.config/unity-standin), so values survive into a new process. Save writes the file.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable ("UNITY_PLAYERPREFS_DIR");
				if (string.IsNullOrEmpty (folder))
				{
					folder = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".config", "unity-standin");
				}
				return Path.Combine (folder, "playerprefs.json");
			}
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists (FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (FilePath))
						: new Dictionary<string, string> ();
				}
				return values;
			}
		}

		/// <summary>Host side: drops what is held in memory, so the next read comes from the file as in a new launch.</summary>
		public static void Reload ()
		{
			values = null;
		}

		public static bool HasKey (string key)
		{
			return Values.ContainsKey (key);
		}

		public static string GetString (string key)
		{
			string value;
			return Values.TryGetValue (key, out value) ? value : "";
		}

		public static void SetString (string key, string value)
		{
			Values[key] = value;
		}

		public static void DeleteKey (string key)
		{
			Values.Remove (key);
		}

		/// <summary>
		/// In this stub only this call writes the file, unlike Unity, which also writes the
		/// preferences when the application quits.
		/// </summary>
		public static void Save ()
		{
			Directory.CreateDirectory (Path.GetDirectoryName (FilePath));
			File.WriteAllText (FilePath, JsonConvert.SerializeObject (Values));
		}
	}

	/// <summary>Makes the real HTTP request in the background (a POST when there is a body).</summary>
	public sealed class WWW : IDisposable
	{
		private readonly Task task;
		private volatile bool done;

		public WWW (string url, byte[] postData, Dictionary<string, string> headers)
		{
			responseHeaders = new Dictionary<string, string> ();
			task = Task.Run (() => Send (url, postData, headers));
		}

		public bool isDone
		{
			get { return done; }
		}

		public string text { get; private set; }
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }

		private void Send (string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = (HttpWebRequest)WebRequest.Create (url);
				request.Method = postData == null ? "GET" : "POST";
				foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string> ())
				{
					if (header.Key.Equals ("Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						request.ContentType = header.Value;
					}
					else
					{
						request.Headers[header.Key] = header.Value;
					}
				}
				if (postData != null)
				{
					using (Stream body = request.GetRequestStream ())
					{
						body.Write (postData, 0, postData.Length);
					}
				}
				HttpWebResponse response;
				try
				{
					response = (HttpWebResponse)request.GetResponse ();
				}
				catch (WebException e) when (e.Response != null)
				{
					response = (HttpWebResponse)e.Response;
					error = (int)response.StatusCode + " " + response.StatusDescription;
				}
				using (response)
				{
					Read (response);
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				done = true;
			}
		}

		private void Read (HttpWebResponse response)
		{
			var read = new Dictionary<string, string> ();
			read["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.StatusDescription;
			foreach (string key in response.Headers.AllKeys)
			{
				read[key.ToUpperInvariant ()] = response.Headers[key];
			}
			using (var reader = new StreamReader (response.GetResponseStream ()))
			{
				text = reader.ReadToEnd ();
			}
			responseHeaders = read;
		}

		/// <summary>
		/// Empty in this stub, so the background request runs on, unlike Unity, where disposing a
		/// WWW aborts its download.
		/// </summary>
		public void Dispose ()
		{
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Keeps what it is told to play; plays nothing.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool isPlaying { get; private set; }
		private bool paused;

		/// <summary>Host side: the clips played with PlayOneShot, in order.</summary>
		public readonly List<AudioClip> OneShots = new List<AudioClip> ();

		public void Play ()
		{
			isPlaying = clip != null;
			paused = false;
		}

		/// <summary>
		/// This stub ignores the delay, and the clip counts as playing at once, unlike Unity, which
		/// starts it after delay seconds.
		/// </summary>
		public void PlayDelayed (float delay)
		{
			Play ();
		}

		public void PlayOneShot (AudioClip oneShot)
		{
			OneShots.Add (oneShot);
		}

		public void Pause ()
		{
			paused = paused || isPlaying;
			isPlaying = false;
		}

		public void UnPause ()
		{
			isPlaying = paused;
			paused = false;
		}

		public void Stop ()
		{
			isPlaying = false;
			paused = false;
		}
	}

	/// <summary>Keeps its triggers and speed; animates nothing.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;

		/// <summary>Host side: the triggers set and not reset.</summary>
		public readonly HashSet<string> Triggers = new HashSet<string> ();

		public void SetTrigger (string name)
		{
			Triggers.Add (name);
		}

		public void ResetTrigger (string name)
		{
			Triggers.Remove (name);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Mesh : Object
	{
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Collider : Component
	{
		public bool enabled = true;

		public virtual Bounds bounds
		{
			get { return new Bounds (transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3 (1f, 1f, 1f);

		/// <summary>
		/// This stub scales the box by the local scale only and never rotates it, unlike Unity,
		/// whose bounds is the world-space box enclosing the rotated, fully scaled collider.
		/// </summary>
		public override Bounds bounds
		{
			get { return new Bounds (transform.TransformPoint (center), Vector3.Scale (size, transform.localScale)); }
		}
	}
}
