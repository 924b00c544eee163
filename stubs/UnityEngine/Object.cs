// Stand-in for the Unity engine (UnityEngine), not the real library: the object model that lets the
// game's MonoBehaviours live outside Unity. Objects, components and the Transform hierarchy keep their
// state; Unity's messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy...) are sent by
// reflection from EngineHost, which plays Unity's part. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;
		internal bool destroyPending;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool IsAlive (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			bool aNull = !IsAlive (a);
			bool bNull = !IsAlive (b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool (Object o)
		{
			return IsAlive (o);
		}

		public override bool Equals (object other)
		{
			if (other == null)
			{
				return !IsAlive (this);
			}
			return ReferenceEquals (this, other);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public override string ToString ()
		{
			return name + " (" + GetType ().Name + ")";
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			return (T)Cloner.Clone (original);
		}

		public static Object Instantiate (Object original)
		{
			return Cloner.Clone (original);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Cloner.Clone (original);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : clone is Component ? ((Component)clone).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static void Destroy (Object obj)
		{
			EngineHost.ScheduleDestroy (obj);
		}

		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null)
			{
				// Unity honours DontDestroyOnLoad only for root GameObjects and warns for any
				// other object; this stub instead flags the root of whatever hierarchy the object
				// sits in.
				go.transform.root.gameObject.keptOnLoad = true;
			}
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return (T)FindObjectsOfType (typeof (T)).FirstOrDefault ();
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			var found = new List<Object> ();
			foreach (GameObject go in EngineHost.LiveObjects ())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType (go))
				{
					found.Add (go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType (c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
					{
						found.Add (c);
					}
				}
			}
			return found.ToArray ();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfValue = true;
		internal bool live;
		internal bool keptOnLoad;
		internal bool isPrefab;
		private Transform transformValue;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			transformValue = new Transform ();
			transformValue.gameObjectValue = this;
			components.Add (transformValue);
			EngineHost.Register (this);
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transformValue.parent;
				return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		internal bool IsPrefabAsset
		{
			get { return transformValue.root.gameObject.isPrefab; }
		}

		public void SetActive (bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}
			activeSelfValue = value;
			EngineHost.RefreshActivation (this);
		}

		public static GameObject Find (string name)
		{
			// Unity's GameObject.Find treats a '/' in the name as a path through the hierarchy;
			// this stub only compares each live, active object's whole name.
			return EngineHost.LiveObjects ().FirstOrDefault (go => go.activeInHierarchy && go.name == name);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof (T));
		}

		public Component AddComponent (Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes (typeof (RequireComponent), true))
			{
				foreach (Type requiredType in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
				{
					if (requiredType != null && GetComponent (requiredType) == null)
					{
						AddComponent (requiredType);
					}
				}
			}
			var component = (Component)Activator.CreateInstance (type, true);
			component.gameObjectValue = this;
			components.Add (component);
			EngineHost.ComponentAdded (component);
			return component;
		}

		internal Component GetComponent (Type type)
		{
			return components.FirstOrDefault (c => type.IsInstanceOfType (c) && !c.destroyed);
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T)(object)c;
				}
			}
			return default (T);
		}

		public T[] GetComponents<T> ()
		{
			return components.Where (c => !c.destroyed).OfType<T> ().ToArray ();
		}

		public T GetComponentInChildren<T> ()
		{
			return GetComponentsInChildren<T> (false).FirstOrDefault ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			var found = new List<T> ();
			Collect (this, includeInactive, found);
			return found.ToArray ();
		}

		private static void Collect<T> (GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			found.AddRange (go.components.Where (c => !c.destroyed).OfType<T> ());
			foreach (Transform child in go.transform.children.ToArray ())
			{
				Collect (child.gameObject, includeInactive, found);
			}
		}

		public T GetComponentInParent<T> ()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T> ();
				if (found != null)
				{
					return found;
				}
			}
			return default (T);
		}

		public void SendMessage (string methodName, object value)
		{
			SendMessage (methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray ())
			{
				if (c is MonoBehaviour)
				{
					received |= Messages.Send ((MonoBehaviour)c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError ("SendMessage " + methodName + " has no receiver on " + name);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;
		internal bool awoken;

		public GameObject gameObject
		{
			get { return gameObjectValue; }
		}

		public Transform transform
		{
			get { return gameObjectValue.transform; }
		}

		public override string name
		{
			get { return gameObjectValue.name; }
			set { gameObjectValue.name = value; }
		}

		public T GetComponent<T> ()
		{
			return gameObjectValue.GetComponent<T> ();
		}

		public bool TryGetComponent<T> (out T component)
		{
			component = GetComponent<T> ();
			return component != null;
		}

		public T[] GetComponents<T> ()
		{
			return gameObjectValue.GetComponents<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return gameObjectValue.GetComponentInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			return gameObjectValue.GetComponentsInChildren<T> (includeInactive);
		}

		public T GetComponentInParent<T> ()
		{
			return gameObjectValue.GetComponentInParent<T> ();
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			gameObjectValue.SendMessage (methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		private bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				EngineHost.EnabledChanged (this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal bool enabledSent;

		public void Invoke (string methodName, float time)
		{
			EngineHost.AddInvoke (this, methodName, time);
		}

		public void CancelInvoke (string methodName)
		{
			EngineHost.CancelInvokes (this, methodName);
		}

		public void CancelInvoke ()
		{
			EngineHost.CancelInvokes (this, null);
		}

		public bool IsInvoking ()
		{
			return EngineHost.HasInvoke (this, null);
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return EngineHost.StartCoroutine (this, routine);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return EngineHost.StartCoroutine (this, (IEnumerator)Messages.Find (GetType (), methodName, 0).Invoke (this, null));
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform> ();
		private Transform parentValue;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1f, 1f, 1f);

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent (value); }
		}

		internal void SetParent (Transform newParent)
		{
			if (ReferenceEquals (newParent, parentValue))
			{
				return;
			}
			if (parentValue != null)
			{
				parentValue.children.Remove (this);
			}
			// Unity's parent setter and SetParent keep the world position by default; this stub
			// leaves localPosition, localRotation and localScale as they were, so the world pose
			// shifts to follow the new parent.
			parentValue = newParent;
			if (newParent != null)
			{
				newParent.children.Add (this);
			}
			EngineHost.RefreshActivation (gameObject);
		}

		internal Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToList ().GetEnumerator ();
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint (localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint (value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse (parentValue.rotation) * value; }
		}

		public Vector3 TransformPoint (Vector3 point)
		{
			Vector3 local = localRotation * Vector3.Scale (point, localScale) + localPosition;
			return parentValue == null ? local : parentValue.TransformPoint (local);
		}

		public Vector3 InverseTransformPoint (Vector3 point)
		{
			Vector3 local = parentValue == null ? point : parentValue.InverseTransformPoint (point);
			Vector3 unrotated = Quaternion.Inverse (localRotation) * (local - localPosition);
			return new Vector3 (Divide (unrotated.x, localScale.x), Divide (unrotated.y, localScale.y), Divide (unrotated.z, localScale.z));
		}

		private static float Divide (float value, float by)
		{
			return by == 0f ? 0f : value / by;
		}

		public void LookAt (Transform target)
		{
			LookAt (target.position);
		}

		public void LookAt (Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation (direction);
			}
		}
	}
}
