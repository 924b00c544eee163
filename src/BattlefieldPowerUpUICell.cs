using UnityEngine;

/// <summary>
/// Battlefield power up UI cell.
/// Is in charge of displaying all the relevant power up information for a given turret in the battlefield.
/// </summary>
public class BattlefieldPowerUpUICell : MonoBehaviour
{
	#region Properties/Components

	/// <summary>
	/// Gets the power up button sprite.
	/// </summary>
	public UISprite PowerUpButtonSprite
	{
		get { return powerUpButtonSprite; }
	}

	[SerializeField]
	private UISprite powerUpButtonSprite;

	/// <summary>
	/// Gets the power up button label.
	/// </summary>
	public UILabel PowerUpButtonLabel
	{
		get { return powerUpButtonLabel; }
	}

	[SerializeField]
	private UILabel powerUpButtonLabel;

	/// <summary>
	/// Gets the turret that reports the power up cell.
	/// </summary>
	public Turret Turret
	{
		get { return turret; }
		set { turret = value; }
	}

	private Turret turret;

	#endregion

	/// <summary>
	/// Occurs when power up button is pressed.
	/// </summary>
	public event System.Action<BattlefieldPowerUpUICell> PowerUpButtonPressed;

	#region Public access methods

	/// <summary>
	/// Setups the UI.
	/// </summary>
	public void SetupUI()
	{
		// Without a power-up context the cell hides itself and SetupUI stops, leaving sprite and
		// label unchanged.
		if (Turret.PowerUpContext == null)
		{
			gameObject.SetActive(false);
			return;
		}

		BattlefieldAbilitiesUIConfig config = BattlefieldAbilitiesUIConfig.SharedConfig;
		var ability = Turret.PowerUpContext.Collectible.GetPowerUpAbility();
		AbilityUIConfig abilityConfig = config.GetConfig(ability);
		// When no ability config is found, the sprite keeps its previous name.
		if(abilityConfig != null)
		{
			PowerUpButtonSprite.spriteName = abilityConfig.ElementComponent.SpriteName;
		}

		gameObject.SetActive(true);

		// The amount is floored for display. For example, 2.9 shows as "2".
		int roundAmount = Mathf.FloorToInt(Turret.PowerUpContext.TotalAmount);
		PowerUpButtonLabel.text = roundAmount.ToString();
	}

	/// <summary>
	/// Power up button was pressed.
	/// </summary>
	public void ButtonWasPressed()
	{
		EventUtilities.Notify(PowerUpButtonPressed, this);
	}

	#endregion
}
