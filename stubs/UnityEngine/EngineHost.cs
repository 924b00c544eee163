// Stand-in for the Unity engine (UnityEngine), not the real library: the host side that plays Unity's
// part. It keeps the live objects, sends Unity's messages, runs frames with a fixed delta time
// (Start, Update, Invoke, coroutines, LateUpdate, then end-of-frame destruction and scene loads), and
// holds the scenes and Resources paths a host registers. Scenes and prefabs are never files: a host
// registers a builder for each scene name and an object for each Resources path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		private class Scene
		{
			public int Index;
			public Action Build;
		}

		private class PendingInvoke
		{
			public MonoBehaviour Target;
			public string Method;
			public float Due;
		}

		private static readonly List<GameObject> objects = new List<GameObject> ();
		private static readonly List<Object> destroyQueue = new List<Object> ();
		private static readonly List<PendingInvoke> invokes = new List<PendingInvoke> ();
		private static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		private static readonly Dictionary<string, Scene> scenes = new Dictionary<string, Scene> ();
		private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object> ();
		private static readonly List<Action> pendingLoads = new List<Action> ();
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		private static int deferDepth;
		private static readonly List<GameObject> deferred = new List<GameObject> ();

		/// <summary>The time one frame takes, before Time.timeScale.</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>Exceptions the game's messages threw; Unity logs them and goes on, and so does the host.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception> ();

		internal static int FrameCount { get; private set; }

		public static bool QuitRequested { get; internal set; }

		#region Scenes and resources

		public static void RegisterScene (string name, int index, Action build)
		{
			scenes[name] = new Scene { Index = index, Build = build };
		}

		public static void RegisterResource (string path, Object resource)
		{
			resources[path] = resource;
		}

		internal static Object LoadResource (string path)
		{
			Object resource;
			return resources.TryGetValue (path, out resource) ? resource : null;
		}

		/// <summary>Marks an object tree as a prefab asset: kept out of the scene, sent no messages, cloned by Instantiate.</summary>
		public static GameObject Prefab (GameObject root)
		{
			root.isPrefab = true;
			RefreshActivation (root);
			return root;
		}

		/// <summary>Builds objects as a scene load does: their Awake and OnEnable come after the whole build.</summary>
		public static void Build (Action build)
		{
			deferDepth++;
			try
			{
				build ();
			}
			finally
			{
				deferDepth--;
			}
			if (deferDepth == 0)
			{
				GameObject[] built = deferred.ToArray ();
				deferred.Clear ();
				foreach (GameObject go in built)
				{
					RefreshActivation (go);
					if (go.live)
					{
						foreach (Component component in go.components.ToArray ())
						{
							Wake (component);
						}
					}
				}
			}
		}

		internal static int LoadedLevel;
		internal static string LoadedLevelName = "";

		internal static AsyncOperation QueueLoad (string name, bool additive)
		{
			var operation = new AsyncOperation ();
			Scene scene;
			if (!scenes.TryGetValue (name, out scene))
			{
				Debug.LogError ("Level '" + name + "' couldn't be loaded because it has not been registered by the host");
				return operation;
			}
			pendingLoads.Add (() =>
			{
				LoadNow (name, scene, additive);
				operation.isDone = true;
			});
			return operation;
		}

		private static void LoadNow (string name, Scene scene, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in LiveObjects ().Where (o => o.transform.parent == null && !o.keptOnLoad).ToList ())
				{
					DestroyNow (go);
				}
				LoadedLevel = scene.Index;
				LoadedLevelName = name;
			}
			Build (scene.Build);
			foreach (MonoBehaviour behaviour in LiveBehaviours ())
			{
				Messages.Send (behaviour, "OnLevelWasLoaded", scene.Index);
			}
		}

		#endregion

		#region Frames

		public static void PressKey (KeyCode key)
		{
			keysDown.Add (key);
		}

		internal static bool IsKeyDown (KeyCode key)
		{
			return keysDown.Contains (key);
		}

		public static void RunFrames (int count)
		{
			for (int i = 0; i < count; i++)
			{
				RunFrame ();
			}
		}

		/// <summary>Runs frames until the condition holds; false when maxFrames pass first.</summary>
		public static bool RunUntil (Func<bool> condition, int maxFrames = 100000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition ())
				{
					return true;
				}
				RunFrame ();
			}
			return condition ();
		}

		public static void RunFrame ()
		{
			FrameCount++;
			// Every frame lasts FrameTime scaled by timeScale here, where Unity measures the real
			// time between frames, and no FixedUpdate or physics step runs in the frame.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += FrameTime;

			foreach (MonoBehaviour behaviour in LiveBehaviours ().ToList ())
			{
				if (!behaviour.started && IsRunning (behaviour))
				{
					behaviour.started = true;
					object result = Messages.Send (behaviour, "Start", null) ? Messages.LastResult : null;
					if (result is IEnumerator)
					{
						StartCoroutine (behaviour, (IEnumerator)result);
					}
				}
			}
			SendToRunning ("Update");
			RunInvokes ();
			RunCoroutines ();
			SendToRunning ("LateUpdate");
			keysDown.Clear ();
			EndOfFrame ();
		}

		/// <summary>Applies pending destruction and scene loads, as the end of a frame does.</summary>
		public static void EndOfFrame ()
		{
			while (destroyQueue.Count > 0 || pendingLoads.Count > 0)
			{
				Object[] toDestroy = destroyQueue.ToArray ();
				destroyQueue.Clear ();
				foreach (Object obj in toDestroy)
				{
					DestroyNow (obj);
				}
				if (pendingLoads.Count > 0)
				{
					Action load = pendingLoads[0];
					pendingLoads.RemoveAt (0);
					load ();
				}
			}
		}

		private static void SendToRunning (string message)
		{
			foreach (MonoBehaviour behaviour in LiveBehaviours ().ToList ())
			{
				if (behaviour.started && IsRunning (behaviour))
				{
					Messages.Send (behaviour, message, null);
				}
			}
		}

		private static bool IsRunning (MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObjectValue.live;
		}

		/// <summary>Sends a message with an argument to every live MonoBehaviour (OnApplicationPause, OnApplicationFocus).</summary>
		public static void Broadcast (string message, object value)
		{
			foreach (MonoBehaviour behaviour in LiveBehaviours ().ToList ())
			{
				Messages.Send (behaviour, message, value);
			}
		}

		/// <summary>Destroys every object and forgets scenes, resources, time and keys, for a fresh start in the same process.</summary>
		public static void Reset ()
		{
			foreach (GameObject go in objects.Where (o => o.transform.parent == null).ToList ())
			{
				DestroyNow (go);
			}
			objects.Clear ();
			destroyQueue.Clear ();
			invokes.Clear ();
			coroutines.Clear ();
			scenes.Clear ();
			resources.Clear ();
			pendingLoads.Clear ();
			keysDown.Clear ();
			deferred.Clear ();
			deferDepth = 0;
			Exceptions.Clear ();
			LoadedLevel = 0;
			LoadedLevelName = "";
			QuitRequested = false;
			FrameCount = 0;
			Time.time = 0f;
			Time.unscaledTime = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
		}

		#endregion

		#region Objects and messages

		internal static void Register (GameObject go)
		{
			objects.Add (go);
			if (deferDepth > 0)
			{
				deferred.Add (go);
			}
		}

		internal static IEnumerable<GameObject> LiveObjects ()
		{
			return objects.Where (o => !o.destroyed && !o.IsPrefabAsset).ToList ();
		}

		private static IEnumerable<MonoBehaviour> LiveBehaviours ()
		{
			return objects.Where (o => o.live).SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
		}

		internal static void RefreshActivation (GameObject root)
		{
			if (deferDepth > 0)
			{
				if (!deferred.Contains (root))
				{
					deferred.Add (root);
				}
				return;
			}
			foreach (GameObject go in Subtree (root))
			{
				bool live = !go.destroyed && go.activeInHierarchy && !go.IsPrefabAsset;
				if (live == go.live)
				{
					continue;
				}
				go.live = live;
				foreach (Component component in go.components.ToArray ())
				{
					if (live)
					{
						Wake (component);
					}
					else
					{
						SendDisable (component);
					}
				}
				if (!live)
				{
					StopCoroutines (go);
				}
			}
		}

		private static List<GameObject> Subtree (GameObject root)
		{
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
			{
				list.AddRange (list[i].transform.children.Select (t => t.gameObject));
			}
			return list;
		}

		internal static void ComponentAdded (Component component)
		{
			if (deferDepth > 0)
			{
				deferred.Add (component.gameObjectValue);
			}
			else if (component.gameObjectValue.live)
			{
				Wake (component);
			}
		}

		private static void Wake (Component component)
		{
			var behaviour = component as MonoBehaviour;
			if (behaviour == null || behaviour.destroyed || !behaviour.gameObjectValue.live)
			{
				return;
			}
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Messages.Send (behaviour, "Awake", null);
			}
			if (behaviour.enabled && !behaviour.enabledSent && behaviour.gameObjectValue.live)
			{
				behaviour.enabledSent = true;
				Messages.Send (behaviour, "OnEnable", null);
			}
		}

		private static void SendDisable (Component component)
		{
			var behaviour = component as MonoBehaviour;
			if (behaviour != null && behaviour.enabledSent)
			{
				behaviour.enabledSent = false;
				Messages.Send (behaviour, "OnDisable", null);
			}
		}

		internal static void EnabledChanged (Behaviour behaviour)
		{
			if (!behaviour.gameObjectValue.live)
			{
				return;
			}
			if (behaviour.enabled)
			{
				Wake (behaviour);
			}
			else
			{
				SendDisable (behaviour);
			}
		}

		internal static void ScheduleDestroy (Object obj)
		{
			if (Object.IsAlive (obj) && !obj.destroyPending)
			{
				obj.destroyPending = true;
				destroyQueue.Add (obj);
			}
		}

		private static void DestroyNow (Object obj)
		{
			if (!Object.IsAlive (obj))
			{
				return;
			}
			var go = obj as GameObject;
			if (go != null)
			{
				// As in Unity, every component of the tree gets its messages before any is destroyed,
				// so OnDestroy still finds its siblings.
				List<GameObject> tree = Subtree (go);
				foreach (GameObject member in tree)
				{
					foreach (Component component in member.components.ToArray ())
					{
						SendDestroyMessages (component);
					}
				}
				foreach (GameObject member in tree)
				{
					foreach (Component component in member.components)
					{
						component.destroyed = true;
					}
					member.destroyed = true;
					member.live = false;
				}
				go.transform.SetParent (null);
				objects.RemoveAll (o => o.destroyed);
				return;
			}
			var c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					DestroyNow (c.gameObject);
					return;
				}
				SendDestroyMessages (c);
				c.destroyed = true;
				c.gameObjectValue.components.Remove (c);
				return;
			}
			obj.destroyed = true;
		}

		/// <summary>OnDisable and OnDestroy, with the component's coroutines and invokes stopped.</summary>
		private static void SendDestroyMessages (Component component)
		{
			SendDisable (component);
			var behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				if (behaviour.awoken)
				{
					Messages.Send (behaviour, "OnDestroy", null);
				}
				StopCoroutines (behaviour);
				invokes.RemoveAll (i => i.Target == behaviour);
			}
		}

		#endregion

		#region Invoke and coroutines

		internal static void AddInvoke (MonoBehaviour target, string method, float delay)
		{
			invokes.Add (new PendingInvoke { Target = target, Method = method, Due = Time.time + delay });
		}

		internal static void CancelInvokes (MonoBehaviour target, string method)
		{
			invokes.RemoveAll (i => i.Target == target && (method == null || i.Method == method));
		}

		internal static bool HasInvoke (MonoBehaviour target, string method)
		{
			return invokes.Any (i => i.Target == target && (method == null || i.Method == method));
		}

		private static void RunInvokes ()
		{
			foreach (PendingInvoke invoke in invokes.Where (i => i.Due <= Time.time).OrderBy (i => i.Due).ToList ())
			{
				if (!invokes.Remove (invoke) || invoke.Target.destroyed)
				{
					continue;
				}
				Messages.Send (invoke.Target, invoke.Method, null);
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine (owner, routine);
			if (!owner.gameObjectValue.live)
			{
				Debug.LogError ("Coroutine couldn't be started because " + owner.name + " is inactive");
				coroutine.done = true;
				return coroutine;
			}
			coroutines.Add (coroutine);
			Step (coroutine);
			return coroutine;
		}

		internal static void StopCoroutines (MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.Where (c => c.owner == owner))
			{
				c.done = true;
			}
		}

		private static void StopCoroutines (GameObject go)
		{
			foreach (Coroutine c in coroutines.Where (c => c.owner.gameObjectValue == go))
			{
				c.done = true;
			}
		}

		private static void RunCoroutines ()
		{
			foreach (Coroutine coroutine in coroutines.ToList ())
			{
				if (!coroutine.done && coroutine.IsReady ())
				{
					Step (coroutine);
				}
			}
			coroutines.RemoveAll (c => c.done);
		}

		private static void Step (Coroutine coroutine)
		{
			while (coroutine.stack.Count > 0)
			{
				IEnumerator top = coroutine.stack.Peek ();
				bool moved;
				try
				{
					moved = top.MoveNext ();
				}
				catch (Exception e)
				{
					Messages.Report (e);
					coroutine.done = true;
					return;
				}
				if (!moved)
				{
					coroutine.stack.Pop ();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					coroutine.stack.Push ((IEnumerator)yielded);
					continue;
				}
				coroutine.Wait (yielded);
				return;
			}
			coroutine.done = true;
		}

		#endregion
	}

	/// <summary>Finds and calls Unity's messages by name, whatever their access, as Unity does.</summary>
	internal static class Messages
	{
		private static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo> ();
		internal static object LastResult;

		internal static MethodInfo Find (Type type, string name, int parameterCount)
		{
			string key = type.FullName + "." + name + "/" + parameterCount;
			MethodInfo method;
			if (!cache.TryGetValue (key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == parameterCount);
				}
				cache[key] = method;
			}
			return method;
		}

		/// <summary>Calls the named method with the value where it takes one, else with none; false when there is no such method.</summary>
		internal static bool Send (MonoBehaviour target, string name, object value)
		{
			MethodInfo method = value != null ? Find (target.GetType (), name, 1) : null;
			object[] args = null;
			if (method != null)
			{
				args = new[] { value };
			}
			else
			{
				method = Find (target.GetType (), name, 0);
			}
			if (method == null)
			{
				return false;
			}
			try
			{
				LastResult = method.Invoke (target, args);
			}
			catch (TargetInvocationException e)
			{
				LastResult = null;
				Report (e.InnerException);
			}
			return true;
		}

		internal static void Report (Exception e)
		{
			EngineHost.Exceptions.Add (e);
			Console.Error.WriteLine (e);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal bool done;
		private Func<bool> ready = () => true;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push (routine);
		}

		internal bool IsReady ()
		{
			return ready ();
		}

		internal void Wait (object yielded)
		{
			int frame = EngineHost.FrameCount;
			if (yielded is WaitForSeconds)
			{
				float due = Time.time + ((WaitForSeconds)yielded).seconds;
				ready = () => Time.time >= due;
			}
			else if (yielded is Coroutine)
			{
				var other = (Coroutine)yielded;
				ready = () => other.done;
			}
			else if (yielded is AsyncOperation)
			{
				var operation = (AsyncOperation)yielded;
				ready = () => operation.isDone;
			}
			else if (yielded is WWW)
			{
				var www = (WWW)yielded;
				ready = () => www.isDone;
			}
			else
			{
				// Any other yielded value, null included, resumes in the coroutine pass of a later
				// frame, whereas in Unity WaitForEndOfFrame resumes at the end of the same frame
				// and WaitForFixedUpdate after the physics step.
				ready = () => EngineHost.FrameCount > frame;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
