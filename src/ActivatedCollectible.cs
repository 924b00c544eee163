/*
 * A collectible that, once granted to a turret, registers itself and the granted amount with the
 * turret through AddPowerUp. It reports its serialized ability as the power-up ability. A small
 * context class pairs a collectible with a total amount.
 */
using UnityEngine;

public class ActivatedCollectible : Collectible
{
	[SerializeField]
	private Ability collectibleAbility;
	public Ability CollectibleAbility
	{
		get { return collectibleAbility; }
		set { collectibleAbility = value; }
	}

	public override void GrantPowerUp(Turret turret, float amount)
	{
		base.GrantPowerUp(turret, amount);
		HandleGrantPowerUp(turret, amount);
	}

	private void HandleGrantPowerUp(Turret turret, float amount)
	{
		// A missing turret or a zero or negative amount grants nothing. The base GrantPowerUp
		// still runs first either way.
		if (turret == null || amount <= 0)
			return;
		
		turret.AddPowerUp(this, amount);
	}

	public override Ability GetPowerUpAbility()
	{
		return CollectibleAbility;
	}
}
    
public class ActivatedCollectibleContext
{
    private Collectible collectible;
    public Collectible Collectible
    {
        get { return this.collectible; }
        set { this.collectible = value; }
    }
    
    private float totalAmount;
    public float TotalAmount
    {
        get { return this.totalAmount; }
        set { this.totalAmount = value; }
    }
}
