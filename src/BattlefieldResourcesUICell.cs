/*
 * Shows a turret's gold as a label and passes the power-up button press on to listeners. Assigning
 * Turret fills the label once from its gold. Later gold changes reach the label only when SetupUI
 * is called again. SetupButton hides the button's sprite and disables the button in one call.
 */
using System;
using UnityEngine;

public class BattlefieldResourcesUICell : MonoBehaviour
{
    [SerializeField]
    private UILabel resourceLabel = null;
    [SerializeField]
    private UISprite powerUpButtonSprite = null; 
    [SerializeField]
    private UIButton powerUpButton = null; 

    public event Action<BattlefieldResourcesUICell> ResourcesButtonPressed = null;

    private Turret turret = null;


    public UILabel ResourceLabel { get { return this.resourceLabel; } }
    public UISprite PowerUpButtonSprite { get { return this.powerUpButtonSprite; } }
    public UIButton PowerUpButton { get { return this.powerUpButton; } }

    public Turret Turret
    {
        get { return this.turret; }
        set
        {
            // Assigning null keeps the label's last text instead of clearing it.
            this.turret = value;
            
            if (this.turret != null)
            {
                this.SetupUI(this.turret.Gold);
            }
        }
    }

    public void SetupButton(bool isEnabled)
    {
    	this.PowerUpButtonSprite.gameObject.SetActive(isEnabled);
        this.PowerUpButton.isEnabled = isEnabled;
    }
    
    public void SetupUI(int gold)
    {
        this.ResourceLabel.text = gold.ToString();
    }

    public void ButtonWasPressed()
    {
        EventUtilities.Notify(this.ResourcesButtonPressed, this);
    }


}
