/*
 * Serializable entry that links a menu view value to its view root and a position index, all
 * editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class MenuViewConfig 
{
	[SerializeField]
	private MenuViewSet view;
	public MenuViewSet View
	{
		get
		{
			return view;
		}
		set
		{
			view = value;
		}
	}
	
	[SerializeField]
	private MenuViewRoot root = null;
	public MenuViewRoot Root
	{
		get
		{
			return root;
		}
	}
	
	public int PositionIndex = 0;
}
