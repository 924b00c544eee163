using UnityEngine;

/// <summary>
/// Combat stat.
/// Modifies the attribute depending on the derived type and parameters.
/// </summary>

public class CombatStat : MonoBehaviour
{
	[SerializeField]
	private FloatLinearAttribute amount;
	
	#region Properties
	
	public FloatLinearAttribute Amount
	{
		get { return amount; }
		set { amount = value; }
	}
	
	#endregion
	
	#region Methods
	
	/// <summary>
	/// The base does nothing; derived stats write their own offset or factor into the given
	/// attribute.
	/// </summary>
	public virtual void Apply(Actor actor, FloatLinearAttribute attribute)
	{
	}
	
	#endregion
}
