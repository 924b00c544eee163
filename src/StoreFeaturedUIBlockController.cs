/*
 * Gathers the featured item controllers under this object and re-raises their presses as one
 * Pressed event. SetupBlock pairs each child controller with the item at the same position in
 * Items and rewires the press handlers, removing the old subscriptions first so repeated setups do
 * not stack handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoreFeaturedUIBlockController : MonoBehaviour
{
	public event Action<StoreItemConfig> Pressed;
	
	private List<StoreItemConfig> items;
	
	private ChildComponentList<StoreFeaturedUIItemController> elements;

	public List<StoreItemConfig> Items
	{
		get { return items; }
		set { items = value; }
	}

	public ChildComponentList<StoreFeaturedUIItemController> Elements
	{
		get
		{
			// The list is rebuilt from the children on every access instead of being cached, so
			// each loop sees the current hierarchy.
			elements = new ChildComponentList<StoreFeaturedUIItemController>(gameObject, true);
			return elements;
		}
	}

	public void SetupBlock()
	{
		EndListeningToElementsEvents();
		
		if (Elements == null || Items == null)
			return;
	
		for (int i = 0; i < Elements.Count; i++)
		{
			// Items must hold at least as many entries as there are child controllers; extra items
			// are ignored.
			Elements[i].Item = Items [i];
		}
		
		BeginListeningToElementsEvents();
	}

	private void BeginListeningToElementsEvents()
	{
		foreach (StoreFeaturedUIItemController element in Elements)
		{
			element.Pressed += ElementWasPressed;
		}
	}

	private void EndListeningToElementsEvents()
	{
		foreach (StoreFeaturedUIItemController element in Elements)
		{
			element.Pressed -= ElementWasPressed;
		}
	}

	public void ElementWasPressed(StoreItemConfig item)
	{
		EventUtilities.Notify(Pressed, item);
	}
}
