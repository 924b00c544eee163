/*
 * Drives the battlefield's screen UI. It subscribes to the root's buttons and re-raises their
 * presses as its own events. It opens a pause menu from the pause button, Escape or an application
 * pause, and shows a confirm alert before the player leaves a match from that menu. When the
 * battlefield is built, it binds each team's turrets to ability containers and resource
 * controllers by turret index. When the match ends, it replaces the battlefield UI with a results
 * screen whose close returns to the main menu. Each popup root is held in one field, and only the
 * instance in that field is acted on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class BattlefieldUIController : BattlefieldViewController<BattlefieldUIRoot>
{
    /// <summary>
    /// Localization keys for the leave-match alert. The message key switches to the multiplayer one
    /// when the current match is in the Multiplayer category.
    /// </summary>
    public const string alertTitleLocalization = "Pause_AlertTitle";
    public const string alertMessageLocalization = "Pause_AlertMessage";
    public const string multiplayerAlertMessageLocalization = "MultiplayerMatch_AlertMessage";
    public const string alertButtonTextLocalization = "Pause_AlertButtonText";

    [SerializeField]
    private MultiplayerAlertUIRoot alertPrefab;
    /// <summary>
    /// The alert currently shown, or null. The alert handlers act only on a root equal to this
    /// field.
    /// </summary>
    private MultiplayerAlertUIRoot alertRoot;

    /// <summary>
    /// Maps pause-menu option names to volume setters. It is built lazily, so read it through
    /// OptionChangeHandlers.
    /// </summary>
    private Dictionary<string, Action<PauseMenuUIRoot, UIOptionsController, string, float>> optionChangeHandlers;

    /// <summary>
    /// When false, the gold UI is disabled as soon as the root's listeners are attached.
    /// </summary>
    [SerializeField]
    private bool activateGoldUI;

    [SerializeField]
    private bool hidePauseButton;

    public event Action<BattlefieldUIController, AbilityUIButton> AbilityButtonPressed;

    public event Action<BattlefieldUIController, TurretResourcesUIController> ResourceButtonPressed;

    public event Action<BattlefieldUIController, LevelUpUIButton> LevelUpButtonPressed;

    public event Action<BattlefieldUIController, BattlefieldPowerUpUICell> PowerUpButtonPressed;

    /// <summary>
    /// Raised after the results root is created and given the local player's turret, and before
    /// this controller listens to its close button.
    /// </summary>
    public event Action<BattlefieldUIController, MatchResultsUIRoot, Turret> MatchResultInstatiated;

    public event Action<BattlefieldUIController> MatchResultClosed;

    #region Public Properties
    public MultiplayerAlertUIRoot AlertPrefab
    {
        get
        {
            return alertPrefab;
        }
    }

    public Dictionary<string, Action<PauseMenuUIRoot, UIOptionsController, string, float>> OptionChangeHandlers
    {
        get
        {
            return optionChangeHandlers ?? (optionChangeHandlers = LoadOptionChangeHandlers());
        }
    }

    /// <summary>
    /// Keys must match the option names the pause menu sends, because OptionValueWasChanged ignores
    /// a name that has no entry here.
    /// </summary>
    private Dictionary<string, Action<PauseMenuUIRoot, UIOptionsController, string, float>> LoadOptionChangeHandlers()
    {
        var loadedOptions = new Dictionary<string, Action<PauseMenuUIRoot, UIOptionsController, string, float>>();

        loadedOptions["MasterVolume"] = MasterVolumeChanged;
        loadedOptions["SoundEffects"] = SoundEffectsVolumeChanged;
        loadedOptions["MusicVolume"] = MusicVolumeChanged;
        loadedOptions["UIVolume"] = UIVolumeChanged;

        return loadedOptions;
    }

    public bool ActivateGoldUI
    {
        get
        {
            return activateGoldUI;
        }
    }

    public bool HidePauseButton
    {
        get
        {
            return hidePauseButton;
        }
    }
    #endregion
    public void Update()
    {
        // A second Escape while the menu is open does nothing, because InstantiatePauseMenu
        // returns when a menu already exists.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            InstantiatePauseMenu();
        }
    }

    //tells you when you go into the background or foreground
    public void OnApplicationPause(bool pause)
    {
        // Resuming (pause false) does not close the menu; the player must close it.
        if (pause)
        {
            InstantiatePauseMenu();
        }
    }
    public override void BeginListeningToUIEvents()
    {
        base.BeginListeningToUIEvents();
        HandleBeginListeningToUIEvents();
    }

    private void HandleBeginListeningToUIEvents()
    {
        // With no root, nothing is subscribed and the gold and pause-button settings are not
        // applied.
        if (Root == null) return;

        Root.PauseButtonPressed += RootPauseButtonPressed;
        Root.MainMenuButtonPressed += RootMainMenuButtonPressed;
        Root.ResourceButtonPressed += ResourceButtonWasPressed;
        Root.LevelUpButtonPressed += LevelUpButtonWasPressed;
        Root.PowerUpButtonPressed += PowerUpButtonWasPressed;
        Root.AbilityButtonPressed += AbilityButtonWasPressed;

        if (!ActivateGoldUI)
        {
            Root.DisableGoldUI();
        }

        if (HidePauseButton)
        {
            Root.PauseButton.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Unlike the other forwarders, this one does not check the sender root or a null button before
    /// notifying.
    /// </summary>
    public void AbilityButtonWasPressed(BattlefieldUIRoot root, AbilityUIButton abilityButton)
    {
        EventUtilities.Notify(AbilityButtonPressed, this, abilityButton);
    }

    public void ResourceButtonWasPressed(BattlefieldUIRoot root, TurretResourcesUIController controller)
    {
        // Presses from a root other than the current Root, or with a null controller, are dropped.
        if (root == null || root != Root || controller == null) return;
        EventUtilities.Notify(ResourceButtonPressed, this, controller);
    }

    public void LevelUpButtonWasPressed(BattlefieldUIRoot root, LevelUpUIButton button)
    {
        if (root == null || root != Root || button == null) return;
        EventUtilities.Notify(LevelUpButtonPressed, this, button);
    }

    public void PowerUpButtonWasPressed(BattlefieldUIRoot root, BattlefieldPowerUpUICell cell)
    {
        if (root == null || root != Root || cell == null) return;
        EventUtilities.Notify(PowerUpButtonPressed, this, cell);
    }

    public void RootPauseButtonPressed(BattlefieldUIRoot obj)
    {
        InstantiatePauseMenu();
    }

    private void InstantiatePauseMenu()
    {
        // Only one pause menu can exist at a time.
        if (pauseUIRoot != null) return;

        MusicController.SharedController.PlayMenuSelectSFX();

        pauseUIRoot = Instantiate<PauseMenuUIRoot>(PausePrefab);
        pauseUIRoot.SetupUI();

        // Slows gameplay to a thousandth of normal speed rather than stopping it.
        // PauseUICloseButtonPressed and MatchAbandoned set it back to 1.
        Time.timeScale = 0.001f;

        BeginListeningToPauseUIEvents(pauseUIRoot);
    }

    public void RootMainMenuButtonPressed(BattlefieldUIRoot obj)
    {
        MusicController.SharedController.PlayMenuSelectSFX();

        // Leaves straight away, with no confirm alert and no change to timeScale.
        AppController.SharedController.LoadScene(SceneConfig.Scenes.MainMenu);
    }

    private void BeginListeningToPauseUIEvents(PauseMenuUIRoot pauseUIRoot)
    {
        if (pauseUIRoot == null) return;

        pauseUIRoot.CloseButtonPressed += PauseUICloseButtonPressed;
        pauseUIRoot.MainMenuButtonPressed += PauseUIMainMenuButtonPressed;
        pauseUIRoot.OptionValueChanged += OptionValueWasChanged;
    }

    public void PauseUICloseButtonPressed(PauseMenuUIRoot pauseUIRoot)
    {
        MusicController.SharedController.PlayMenuCancelSFX();

        // The menu is dismissed only if the given root is the stored pause menu, but timeScale is
        // reset to 1 either way.
        DimissPauseRoot(pauseUIRoot);
        Time.timeScale = 1f;
    }

    public void PauseUIMainMenuButtonPressed(PauseMenuUIRoot pauseUIRoot)
    {
        // Without an alert prefab, the pause menu's main-menu button does nothing.
        if (AlertPrefab == null) return;

        MusicController.SharedController.PlayMenuSelectSFX();

        // The pause menu stays open beneath the alert.
        alertRoot = Instantiate<MultiplayerAlertUIRoot>(AlertPrefab);

        var matchController = MatchController.SharedController;
        var matchConfig = matchController.MatchConfig;
        var isMultiplayerMatch = matchConfig.Category == MatchConfig.MatchCategory.Multiplayer;
        // Example: a Multiplayer match shows the MultiplayerMatch_AlertMessage text, and any other
        // category shows Pause_AlertMessage.
        var messageLocalization = isMultiplayerMatch ? multiplayerAlertMessageLocalization : alertMessageLocalization;

        // MatchAbandoned is passed to the alert as its confirm callback.
        alertRoot.SetupUI(Localization.Get(alertTitleLocalization), Localization.Get(messageLocalization), Localization.Get(alertButtonTextLocalization), true, MatchAbandoned);

        BeginListeningToAlertRootUIEvents(alertRoot);
    }

    private void DimissPauseRoot(PauseMenuUIRoot pauseUIRoot)
    {
        // Stale or foreign roots are ignored, so a close from an old menu cannot destroy the
        // current one.
        if (pauseUIRoot == null || pauseUIRoot != this.pauseUIRoot) return;

        // Unsubscribes before destroying, so the destroyed menu's events no longer reach this
        // controller.
        EndListeningToPauseUIEvents(pauseUIRoot);

        Destroy(pauseUIRoot.gameObject);

        // Clearing the field lets the next pause request build a new menu.
        this.pauseUIRoot = null;
    }

    private void MatchAbandoned(MultiplayerAlertUIRoot root)
    {
        // Only the live alert can abandon the match.
        if (root == null || root != alertRoot) return;

        // Restores normal speed before leaving, so the loaded scene does not start slowed.
        Time.timeScale = 1f;

        // The match is quit and gameplay is left before the main-menu scene is requested.
        MatchController.SharedController.HandleQuit();
        GameplayController.LeaveBattlefieldGameplay();

        AppController.SharedController.LoadScene(SceneConfig.Scenes.MainMenu);
    }

    private void BeginListeningToAlertRootUIEvents(MultiplayerAlertUIRoot root)
    {
        if (root == null || root != alertRoot) return;

        alertRoot.CloseButtonPressed += AlertCloseButtonWasPressed;
    }

    private void AlertCloseButtonWasPressed(MultiplayerAlertUIRoot root)
    {
        if (root == null || root != alertRoot) return;

        DismissAlertRoot(root);
    }

    private void DismissAlertRoot(MultiplayerAlertUIRoot root)
    {
        if (root == null || root != alertRoot) return;

        // Must run before alertRoot is cleared, because EndListeningToAlertRootUIEvents
        // unsubscribes only when its argument equals alertRoot.
        EndListeningToAlertRootUIEvents(root);

        Destroy(alertRoot.gameObject);

        alertRoot = null;
    }

    private void EndListeningToAlertRootUIEvents(MultiplayerAlertUIRoot root)
    {
        if (root == null || root != alertRoot) return;

        alertRoot.CloseButtonPressed -= AlertCloseButtonWasPressed;
    }

    private void OptionValueWasChanged(PauseMenuUIRoot pauseUIRoot, UIOptionsController controller, string optionName, float value)
    {
        Action<PauseMenuUIRoot, UIOptionsController, string, float> optionChangedHandler;

        if (!OptionChangeHandlers.TryGetValue(optionName, out optionChangedHandler)) return;

        // Example: optionName "MusicVolume" with value 0.5 calls MusicVolumeChanged, which sets
        // Options.MusicVolume to 0.5.
        optionChangedHandler(pauseUIRoot, controller, optionName, value);
    }

    private void MasterVolumeChanged(PauseMenuUIRoot rootController, UIOptionsController optionsUIController, string eventName, float value)
    {
        // Each volume handler ignores the root, the UI controller and the name, and writes only
        // the value into the shared options.
        var controller = OptionsController.SharedController;
        controller.Options.MasterVolume = value;
    }

    private void SoundEffectsVolumeChanged(PauseMenuUIRoot rootController, UIOptionsController optionsUIController, string eventName, float value)
    {
        var controller = OptionsController.SharedController;
        controller.Options.SoundEffectsVolume = value;
    }

    private void MusicVolumeChanged(PauseMenuUIRoot rootController, UIOptionsController optionsUIController, string eventName, float value)
    {
        var controller = OptionsController.SharedController;
        controller.Options.MusicVolume = value;
    }

    private void UIVolumeChanged(PauseMenuUIRoot rootController, UIOptionsController optionsUIController, string eventName, float value)
    {
        var controller = OptionsController.SharedController;
        controller.Options.UIVolume = value;
    }

    /// <summary>
    /// Must mirror BeginListeningToPauseUIEvents. A handler added there and not removed here stays
    /// attached.
    /// </summary>
    private void EndListeningToPauseUIEvents(PauseMenuUIRoot pauseUIRoot)
    {
        if (pauseUIRoot == null) return;

        pauseUIRoot.CloseButtonPressed -= PauseUICloseButtonPressed;
        pauseUIRoot.MainMenuButtonPressed -= PauseUIMainMenuButtonPressed;
        pauseUIRoot.OptionValueChanged -= OptionValueWasChanged;
    }

    public override void EndListeningToUIEvents()
    {
        base.EndListeningToUIEvents();
        HandleEndListeningToUIEvents();
    }

    /// <summary>
    /// Removes the six handlers added in HandleBeginListeningToUIEvents; keep the two lists in
    /// step.
    /// </summary>
    private void HandleEndListeningToUIEvents()
    {
        if (Root == null) return;

        Root.PauseButtonPressed -= RootPauseButtonPressed;
        Root.MainMenuButtonPressed -= RootMainMenuButtonPressed;
        Root.ResourceButtonPressed -= ResourceButtonWasPressed;
        Root.LevelUpButtonPressed -= LevelUpButtonWasPressed;
        Root.PowerUpButtonPressed -= PowerUpButtonWasPressed;
        Root.AbilityButtonPressed -= AbilityButtonWasPressed;
    }

    public override void GameplayBattlefieldBuilt(GameplayController gameplayController)
    {
        base.GameplayBattlefieldBuilt(gameplayController);

        // The base setup above runs even when this check fails. In that case no team UI is bound
        // and the root is not activated.
        if (!IsGameplayControllerValid(gameplayController) || Root == null) return;

        foreach (var team in GameplayController.Teams)
        {
            SetupTeamUI(team);
        }

        // The root is shown only after every turret has been bound.
        Root.gameObject.SetActive(true);
    }

    private void SetupTeamUI(Team team)
    {
        if (team == null) return;

        foreach (var turret in team.Turrets)
        {
            SetupTurretAbilityUI(turret);
            SetupTurretResourcesUI(turret);
        }
    }

    private void SetupTurretAbilityUI(Turret turret)
    {
        // The turret's Index selects its container. Turrets with an index beyond the container
        // count get no ability UI.
        if (turret == null || turret.Index >= Root.TurretAbilityContainers.Count) return;

        var container = Root.TurretAbilityContainers[turret.Index];
        container.SetLayoutData(CalculateUIRootSize());
        container.Turret = turret;
        // Colours cycle by index: with four team colours, turret 5 takes colour 1.
        container.PositiveColor = TeamColors[turret.Index % TeamColors.Count];
    }

    private void SetupTurretResourcesUI(Turret turret)
    {
        if (turret == null || turret.Index >= Root.TurretResourcesControllers.Count) return;

        // The resources controller uses the root's manual height as its UI height.
        Root.TurretResourcesControllers[turret.Index].UIRootHeight = Root.Root.manualHeight;
        Root.TurretResourcesControllers[turret.Index].Turret = turret;
    }

    private Vector2 CalculateUIRootSize()
    {
        var widthToHeightRatio = (float)Screen.width / (float)Screen.height;
        var height = Root.Root.manualHeight;
        // Keeps the screen aspect at the root's fixed height. Example: a 1920x1080 screen with
        // manualHeight 720 gives a ratio of about 1.778 and width floor(1280.0) = 1280, so the
        // size is (1280, 720).
        var width = Mathf.FloorToInt(height * widthToHeightRatio);
        var size = new Vector2(width, height);
        return size;
    }

    public override void MatchIsEnded(GameplayController gameplayController, Turret localPlayerTurret)
    {
        base.MatchIsEnded(gameplayController, localPlayerTurret);

        if (!IsGameplayControllerValid(gameplayController)) return;

        Root.DisableBattlefieldUI();

        matchResultsUIRoot = Instantiate<MatchResultsUIRoot>(MatchResultsPrefab);
        matchResultsUIRoot.LocalPlayerTurret = localPlayerTurret;

        // Subscribers receive the results root before its close handler is attached.
        EventUtilities.Notify(MatchResultInstatiated, this, matchResultsUIRoot, localPlayerTurret);

        BeginListeningToMatchResultsUIEvents(matchResultsUIRoot);
    }

    private void BeginListeningToMatchResultsUIEvents(MatchResultsUIRoot matchResultsUIRoot)
    {
        if (matchResultsUIRoot == null) return;

        matchResultsUIRoot.CloseButtonPressed += MatchResultsUICloseButtonPressed;
    }

    public void MatchResultsUICloseButtonPressed(MatchResultsUIRoot matchResultsUIRoot)
    {
        if (matchResultsUIRoot == null) return;

        DimissMatchResultsRoot(matchResultsUIRoot);
        EndListeningToMatchResultsUIEvents(matchResultsUIRoot);

        // Listeners are told the results closed before the main-menu load is requested.
        EventUtilities.Notify(MatchResultClosed, this);

        AppController.SharedController.LoadScene(SceneConfig.Scenes.MainMenu);
    }

    private void DimissMatchResultsRoot(MatchResultsUIRoot matchResultsUIRoot)
    {
        // Only the stored results root is destroyed.
        if (matchResultsUIRoot == null || matchResultsUIRoot != this.matchResultsUIRoot) return;

        EndListeningToMatchResultsUIEvents(matchResultsUIRoot);

        Destroy(matchResultsUIRoot.gameObject);

        this.matchResultsUIRoot = null;
    }

    private void EndListeningToMatchResultsUIEvents(MatchResultsUIRoot matchResultsUIRoot)
    {
        if (matchResultsUIRoot == null) return;

        matchResultsUIRoot.CloseButtonPressed -= MatchResultsUICloseButtonPressed;
    }
}
