/*
 * Forwards battlefield UI button presses to the turret input controller. BeginInput subscribes to
 * the four button events of the battlefield UI controller, and ResetInput unsubscribes from them.
 * Each handler first checks that the sender is that UI controller, then calls the input
 * controller, which does its own turret-ownership check.
 */
using UnityEngine;

public class PlayerTurretInputCoordinator : InputCoordinator<TurretInputController> {
    private BattlefieldUIController uiController;

    public BattlefieldUIController UIController {
        get {
            // The scene search repeats on each access until a controller is found; after that the
            // found one is cached.
            return uiController ?? (uiController = GameObject.FindObjectOfType<BattlefieldUIController>());
        }
    }

    public override void BeginInput() {
        base.BeginInput();

        BeginListeningToUIControllerEvents();
    }

    public override void ResetInput() {
        base.ResetInput();

        EndListeningToUIControllerEvents();
    }

    private void BeginListeningToUIControllerEvents() {
        // Subscribing needs both ends; the same condition guards unsubscribing so the two stay
        // paired.
        if (UIController == null || InputController == null) {
            return;
        }

        UIController.AbilityButtonPressed += AbilityButtonWasPressed;
        UIController.ResourceButtonPressed += ResourceButtonWasPressed;
        UIController.LevelUpButtonPressed += LevelUpButtonWasPressed;
        UIController.PowerUpButtonPressed += PowerUpButtonWasPressed;
    }

    private void EndListeningToUIControllerEvents() {
        if (UIController == null || InputController == null) {
            return;
        }

        UIController.AbilityButtonPressed -= AbilityButtonWasPressed;
        UIController.ResourceButtonPressed -= ResourceButtonWasPressed;
        UIController.LevelUpButtonPressed -= LevelUpButtonWasPressed;
        UIController.PowerUpButtonPressed -= PowerUpButtonWasPressed;
    }

    private void AbilityButtonWasPressed(BattlefieldUIController controller, AbilityUIButton abilityButton) {
        // Presses from any other UI controller are ignored.
        if (controller == null || controller != UIController || abilityButton == null) {
            return;
        }

        InputController.UseAbility(abilityButton.Actor, abilityButton.Ability);
    }

    private void ResourceButtonWasPressed(BattlefieldUIController controller, TurretResourcesUIController resourceButton) {
        if (controller == null || controller != UIController) {
            return;
        }

        // The UI controller is passed along because switching is done through its Root.
        InputController.SwitchResources(controller, resourceButton);
    }

    private void LevelUpButtonWasPressed(BattlefieldUIController controller, LevelUpUIButton levelUpButton) {
        if (controller == null || controller != UIController || levelUpButton == null) {
            return;
        }

        InputController.LevelUpBlock(levelUpButton.Block);
    }

    private void PowerUpButtonWasPressed(BattlefieldUIController controller, BattlefieldPowerUpUICell powerUpButton) {
        if (controller == null || controller != UIController || powerUpButton == null) {
            return;
        }

        InputController.UsePowerUp(powerUpButton.Turret);
    }
}
