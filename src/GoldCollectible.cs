/*
 * A collectible that pays gold per unit granted, floored to whole coins and added to the turret's
 * gold.
 */
using UnityEngine;

public class GoldCollectible : Collectible
{
	[SerializeField]
	private int goldPerSecond;
	public int GoldPerSecond
	{
		get { return goldPerSecond; }
	}
	
	public override void GrantPowerUp(Turret turret, float amount)
	{
		base.GrantPowerUp(turret, amount);
		HandleGrantPowerUp(turret, amount);
	}

	private void HandleGrantPowerUp(Turret turret, float amount)
	{
		if (turret == null || amount <= 0)
			return;
		
		// For example, GoldPerSecond 4 with amount 2.5 gives 10 gold, and with amount 0.3 gives 1.
		int gold = Mathf.FloorToInt(GoldPerSecond * amount);
		turret.Gold += gold;
	}
}
