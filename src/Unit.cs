/*
 * Combat actor that passes visitors to its own type and ignores a null visitor.
 */
using UnityEngine;

public class Unit : CombatActor
{
	public Unit Prefab { get; set; }

	public override void Accept (IFoundationVisitor visitor)
	{
		if (visitor == null) {
			return;
		}
		
		visitor.Visit(this);
	}
}
