/*
 * Button wrapper that shows a cost number, holds an assigned Block, and relays presses through
 * Pressed.
 */
using UnityEngine;

public class LevelUpUIButton : MonoBehaviour
{
	public event System.Action<LevelUpUIButton> Pressed;
	
	[SerializeField]
	private UIButton button = null;
	public UIButton Button
	{
		get
		{
			// When no button is serialized, the first UIButton found on this object or its
			// children is used and cached.
			return button ?? (button = GetComponentInChildren<UIButton>());
		}
	}
	
	[SerializeField]
	private UILabel costLabel = null;
	public UILabel CostLabel
	{
		get
		{
			return costLabel;
		}
	}
	
	private UIWidget widget = null;
	public UIWidget Widget
	{
		get
		{
			return widget ?? (widget = GetComponent<UIWidget>());
		}
	}
	
	private Block block = null;
	public Block Block
	{
		get
		{
			return block;
		}
		set
		{
			block = value;
		}
	}
	
	public void SetupUI (int cost)
	{
		// Shown without grouping; e.g. 1500 appears as "1500".
		CostLabel.text = cost.ToString();
	}
	
	public void ButtonWasPressed ()
	{
		if (Pressed != null)
		{
			Pressed(this);	
		}
	}
}
