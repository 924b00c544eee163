using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The components of type T on the root object's children, in child order, read on first use and
/// kept until SetNeedsRefresh is called. The root's own components are left out, so a container
/// listing its cells never lists itself (UIReusableCellContainer reads [0] as its first child), and
/// so are the children's own children (a grid lays out its cells, not their widgets).
/// </summary>
public class ChildComponentList<T> : IEnumerable<T> where T : Component
{
	#region - Instance Variables -

	private GameObject root;
	private bool includeInactive;
	private List<T> components;

	#endregion

	#region - Constructors -

	/// <summary>
	/// With includeInactive true, components on inactive children are listed as well.
	/// </summary>
	public ChildComponentList(GameObject root, bool includeInactive = false)
	{
		this.root = root;
		this.includeInactive = includeInactive;
	}

	#endregion

	#region - Instance Methods/Properties -

	public List<T> Components
	{
		get
		{
			if(components == null)
				components = LoadComponents();
			return components;
		}
	}

	public int Count { get { return Components.Count; } }

	public T this[int index] { get { return Components[index]; } }

	/// <summary>
	/// The first component whose object has the given name, or null when there is none.
	/// </summary>
	public T this[string name]
	{
		get
		{
			foreach(T component in Components)
			{
				if(component != null && component.name == name)
					return component;
			}
			return null;
		}
	}

	public int IndexOf(T component) { return Components.IndexOf(component); }

	public bool Contains(T component) { return Components.Contains(component); }

	/// <summary>
	/// The children are read again on next use, picking up ones added, moved or destroyed since.
	/// </summary>
	public void SetNeedsRefresh()
	{
		components = null;
	}

	private List<T> LoadComponents()
	{
		List<T> loaded = new List<T>();
		// A missing root gives an empty list.
		if(root == null)
			return loaded;

		foreach(Transform child in root.transform)
		{
			if(includeInactive || child.gameObject.activeInHierarchy)
				loaded.AddRange(child.GetComponents<T>());
		}
		return loaded;
	}

	public IEnumerator<T> GetEnumerator() { return Components.GetEnumerator(); }

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	#endregion
}
