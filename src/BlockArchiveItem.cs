/*
 * Holds inspector-set data for an archive entry tied to a Block. That data covers subtitle text,
 * an integer valor cost, background and ability icon sprite names, ability name and description,
 * and three float values for weapon, spell and defence. Each member is a read-only accessor over a
 * private serialized field. No setter is exposed, so the values come only from serialized data
 * such as the inspector. No range is enforced on the cost or the three values.
 */
using UnityEngine;

public class BlockArchiveItem : ItemConfig
{
	#region Properties

	[SerializeField]
	private string subtitle;

	[SerializeField]
	private int valorCost;

	[SerializeField]
	private Block block;

	[SerializeField]
	private string backgroundIconName;

	[SerializeField]
	private string abilityIconName;

	[SerializeField]
	private string abilityName;

	[SerializeField]
	private string abilityDescription;

	[SerializeField]
	private float weaponValue;

	[SerializeField]
	private float spellValue;

	[SerializeField]
	private float defenceValue;

	#endregion

	#region Accessors

	public string Subtitle
	{
		get
		{
			return subtitle;
		}
	}

	public int ValorCost
	{
		get
		{
			return valorCost;
		}
	}

	public Block Block
	{
		get
		{
			return block;
		}
	}

	public string BackgroundIconName
	{
		get
		{
			return backgroundIconName;
		}
	}

	public string AbilityIconName
	{
		get
		{
			return abilityIconName;
		}
	}

	public string AbilityName
	{
		get
		{
			return abilityName;
		}
	}

	public string AbilityDescription
	{
		get
		{
			return abilityDescription;
		}
	}

	public float WeaponValue
	{
		get
		{
			return weaponValue;
		}
	}

	public float SpellValue
	{
		get
		{
			return spellValue;
		}
	}

	public float DefenceValue
	{
		get
		{
			return defenceValue;
		}
	}

	#endregion
}
