// Stand-in for the Unity engine (UnityEngine), not the real library: Object.Instantiate as Unity does
// it. The clone gets the original's serialized fields (public and [SerializeField] fields; lists,
// arrays and [Serializable] objects copied, not shared); references into the original tree point into
// the clone; unserialized fields start fresh. Awake and OnEnable come after the whole tree is copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone (Object original)
		{
			var sourceRoot = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (sourceRoot == null)
			{
				return CloneAsset (original);
			}
			var map = new Dictionary<object, object> ();
			GameObject cloneRoot = null;
			EngineHost.Build (() =>
			{
				cloneRoot = CloneTree (sourceRoot, null, map);
				cloneRoot.name = sourceRoot.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in map.ToList ())
				{
					if (pair.Key is Component && !(pair.Key is Transform))
					{
						CopyFields (pair.Key, pair.Value, pair.Key.GetType (), map);
					}
				}
			});
			return original is GameObject ? (Object)cloneRoot : (Object)map[original];
		}

		private static Object CloneAsset (Object original)
		{
			// An asset is copied member by member here, so its lists and objects stay shared with
			// the original, unlike Unity, which copies an asset's serialized fields.
			MethodInfo memberwiseClone = typeof (object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			var clone = (Object)memberwiseClone.Invoke (original, null);
			clone.destroyed = false;
			clone.destroyPending = false;
			return clone;
		}

		private static GameObject CloneTree (GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var clone = new GameObject (source.name);
			clone.activeSelfValue = source.activeSelf;
			map[source] = clone;
			Transform t = clone.transform;
			map[source.transform] = t;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component component in source.components.Where (c => !(c is Transform) && !c.destroyed))
			{
				var copy = (Component)Activator.CreateInstance (component.GetType (), true);
				copy.gameObjectValue = clone;
				clone.components.Add (copy);
				map[component] = copy;
			}
			t.SetParent (parent);
			foreach (Transform child in source.transform.children.ToList ())
			{
				CloneTree (child.gameObject, t, map);
			}
			return clone;
		}

		private static IEnumerable<FieldInfo> SerializedFields (Type type)
		{
			for (Type t = type; t != null && t != typeof (Object) && t != typeof (object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.IsPublic ? !field.IsNotSerialized : field.IsDefined (typeof (SerializeField), true);
					if (serialized && !field.IsInitOnly && !typeof (Delegate).IsAssignableFrom (field.FieldType))
					{
						yield return field;
					}
				}
			}
		}

		private static void CopyFields (object source, object target, Type type, Dictionary<object, object> map)
		{
			foreach (FieldInfo field in SerializedFields (type))
			{
				if (IsSerializable (field.FieldType))
				{
					field.SetValue (target, CopyValue (field.GetValue (source), map));
				}
			}
		}

		private static bool IsSerializable (Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof (string) || typeof (Object).IsAssignableFrom (type))
			{
				return true;
			}
			if (type.IsArray)
			{
				return IsSerializable (type.GetElementType ());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof (List<>))
			{
				return IsSerializable (type.GetGenericArguments ()[0]);
			}
			return type.IsDefined (typeof (SerializableAttribute), false) && !type.IsGenericType && !typeof (IDictionary).IsAssignableFrom (type);
		}

		private static object CopyValue (object value, Dictionary<object, object> map)
		{
			// A null list, array or [Serializable] object stays null in the clone, whereas Unity's
			// serializer gives the clone an empty list or array or a new instance.
			if (value == null || value is string || value.GetType ().IsPrimitive || value.GetType ().IsEnum)
			{
				return value;
			}
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue (value, out mapped) ? mapped : value;
			}
			Type type = value.GetType ();
			if (type.IsArray)
			{
				var source = (Array)value;
				Array copy = Array.CreateInstance (type.GetElementType (), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue (CopyValue (source.GetValue (i), map), i);
				}
				return copy;
			}
			if (value is IList)
			{
				var copy = (IList)Activator.CreateInstance (type);
				foreach (object item in (IList)value)
				{
					copy.Add (CopyValue (item, map));
				}
				return copy;
			}
			if (type.IsValueType)
			{
				return value;
			}
			// The copy takes the value's runtime type, while Unity's serializer rebuilds it as the
			// field's declared type, so a subclass instance there comes back as the base class.
			object instance = System.Runtime.Serialization.FormatterServices.GetUninitializedObject (type);
			ConstructorInfo constructor = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (constructor != null)
			{
				constructor.Invoke (instance, null);
			}
			CopyFields (value, instance, type, map);
			return instance;
		}
	}
}
