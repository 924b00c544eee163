using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The in-match HUD: one ability container and one resources controller per turret, indexed by the
/// turret's unique index, and the pause button. It forwards their presses to its listeners.
/// </summary>
public class BattlefieldUIRoot : MonoBehaviour
{
    #region - Instance Variables -

    /// <summary>
    /// Every event passes this root first, so a listener can tell which HUD raised it. The second
    /// argument is the button, cell or controller that was pressed.
    /// </summary>
    public event Action<BattlefieldUIRoot> PauseButtonPressed;
    public event Action<BattlefieldUIRoot> MainMenuButtonPressed;
    public event Action<BattlefieldUIRoot, TurretResourcesUIController> ResourceButtonPressed;
    public event Action<BattlefieldUIRoot, LevelUpUIButton> LevelUpButtonPressed;
    public event Action<BattlefieldUIRoot, BattlefieldPowerUpUICell> PowerUpButtonPressed;
    public event Action<BattlefieldUIRoot, AbilityUIButton> AbilityButtonPressed;

    [SerializeField] private UIRoot root;
    [SerializeField] private UIButton pauseButton;
    [SerializeField] private List<TurretAbilityUIContainer> turretAbilityContainers;
    [SerializeField] private List<TurretResourcesUIController> turretResourcesControllers;

    #endregion

    #region - Instance Methods/Properties -

    public UIRoot Root { get { return root; } }
    public UIButton PauseButton { get { return pauseButton; } }
    /// <summary>
    /// These getters hand out the serialized lists themselves, not copies. OnDestroy walks the same
    /// lists, so an entry removed after Awake keeps its handlers, and an entry added after Awake
    /// was never subscribed.
    /// </summary>
    public List<TurretAbilityUIContainer> TurretAbilityContainers { get { return turretAbilityContainers; } }
    public List<TurretResourcesUIController> TurretResourcesControllers { get { return turretResourcesControllers; } }

    public void Awake()
    {
        foreach (var container in TurretAbilityContainers)
        {
            container.AbilityButtonWasPressed += AbilityButtonWasPressed;
        }

        foreach (var controller in TurretResourcesControllers)
        {
            controller.ResourceCellPressed += ResourceCellWasPressed;
            controller.LevelUpButtonPressed += LevelUpButtonWasPressed;
            controller.PowerUpButtonPressed += PowerUpButtonWasPressed;
        }
    }

    public void OnDestroy()
    {
        // This takes off exactly the handlers Awake added. Removing a handler that was never added
        // does nothing.
        foreach (var container in TurretAbilityContainers)
        {
            container.AbilityButtonWasPressed -= AbilityButtonWasPressed;
        }

        foreach (var controller in TurretResourcesControllers)
        {
            controller.ResourceCellPressed -= ResourceCellWasPressed;
            controller.LevelUpButtonPressed -= LevelUpButtonWasPressed;
            controller.PowerUpButtonPressed -= PowerUpButtonWasPressed;
        }
    }

    /// <summary>
    /// Only the resources controllers are touched here; the ability containers and the pause button
    /// keep their state.
    /// </summary>
    public void DisableGoldUI()
    {
        foreach (var controller in TurretResourcesControllers)
        {
            controller.DisableGoldUI();
        }
    }

    /// <summary>
    /// The ability containers and the pause button are deactivated outright. Each resources
    /// controller stays active and is only told to DisableResoucesUI.
    /// </summary>
    public void DisableBattlefieldUI()
    {
        foreach (var controller in TurretResourcesControllers)
        {
            controller.DisableResoucesUI();
        }

        foreach (var container in TurretAbilityContainers)
        {
            container.gameObject.SetActive(false);
        }

        PauseButton.gameObject.SetActive(false);
    }

    public void SwitchTurretUIContainer(TurretResourcesUIController controller)
    {
        controller.SwitchTurretLevelUpUIContainer();
    }

    public void OnPauseButtonPressed()
    {
        EventUtilities.Notify(PauseButtonPressed, this);
    }

    public void OnMainMenuButtonPressed()
    {
        EventUtilities.Notify(MainMenuButtonPressed, this);
    }

    private void AbilityButtonWasPressed(AbilityUIButton button)
    {
        EventUtilities.Notify(AbilityButtonPressed, this, button);
    }

    private void ResourceCellWasPressed(TurretResourcesUIController controller)
    {
        EventUtilities.Notify(ResourceButtonPressed, this, controller);
    }

    private void LevelUpButtonWasPressed(LevelUpUIButton button)
    {
        EventUtilities.Notify(LevelUpButtonPressed, this, button);
    }

    private void PowerUpButtonWasPressed(BattlefieldPowerUpUICell cell)
    {
        EventUtilities.Notify(PowerUpButtonPressed, this, cell);
    }

    #endregion
}
