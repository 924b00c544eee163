/*
 * Tracks the current menu view and can look up the serialized config whose View matches it. The
 * lookup returns null when no config matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuBackgroundUIController : MonoBehaviour 
{
	[SerializeField]
	private List<MenuViewConfig> views = null;
	
	private MenuViewSet currentView;
	public MenuViewSet CurrentView
	{
		get
		{
			return currentView;
		}
		set
		{
			if (currentView.Equals (value))
			{
				return;
			}
			
			currentView = value;
		}
	}
	
	private MenuViewConfig currentViewConfig
	{
		get
		{
			// Returns the first match, so when views are duplicated the later configs are never
			// found.
			foreach (MenuViewConfig config in views)
			{
				if (config.View == currentView)
				{
					return config;
				}
			}
			return null;
		}
	}
}
