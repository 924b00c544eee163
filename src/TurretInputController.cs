/*
 * Carries out player actions for one serialized turret. Each action first checks that its target
 * belongs to this turret, then plays a one-shot sound and performs the action; otherwise it does
 * nothing. Enabling sets up the input coordinators, and each time the turret's gameplay starts
 * they are reset. Setup subscribes to that turret event and OnDestroy unsubscribes.
 */
using UnityEngine;

public class TurretInputController : InputController {
    /// <summary>
    /// These names are looked up through AudioClipWrapper to get the clip to play.
    /// </summary>
    public const string SwitchResourcesSoundEffectName = "Switch Resources";
    public const string LevelUpSoundEffectName = "Level Up";
    public const string PowerUpSoundEffectName = "Power Up";
    public const string SpawnSoundEffectName = "Switch Resources";

    [SerializeField]
    private Turret turret;

    public Turret Turret {
        get {
            return turret;
        }
    }

    /// <summary>
    /// Called from MatchConfig after the gameplay controller is assigned.
    /// </summary>
    public override void Setup() {
        BeginListeningToTurretEvents();
    }

    private void BeginListeningToTurretEvents() {
        if (Turret == null) {
            return;
        }

        Turret.TurretGameplayStarted += TurretGameplayDidStart;
    }

    public void TurretGameplayDidStart(Turret turret) {
        // A gameplay start on the turret resets the coordinators, which lets them drop their UI
        // subscriptions.
        ResetInput();
    }

    private void ResetInput() {
        ResetInputCoordinators<TurretInputController>(this);
    }

    public void OnDestroy() {
        EndListeningToTurretEvents();
    }

    private void EndListeningToTurretEvents() {
        if (Turret == null) {
            return;
        }

        Turret.TurretGameplayStarted -= TurretGameplayDidStart;
    }

    public override void OnEnable() {
        base.OnEnable();

        SetupInputCoordinators<TurretInputController>(this);
    }

    public void Update() {
    }

    public void UseAbility(Actor actor, Ability ability) {
        // The ability runs only when the actor's zone belongs to this turret; presses aimed at
        // other turrets are ignored.
        if (actor == null || ability == null || actor.Zone == null || Turret != actor.Zone.ContainerTurret) {
            return;
        }

        AbilitySoundConfig sound = BattlefieldAbilitiesSoundConfig.SharedConfig.GetConfig(ability);

        // The sound is optional: without a config the ability still activates, just silently.
        if (sound != null) {
            MusicController.SharedController.PlayOneShotSFX(AudioClipWrapper.MainWrapper.GetAudioClip(sound.ElementComponent.SoundName));
        }

        actor.ActivateAbility(ability);
    }

    public void SwitchResources(BattlefieldUIController controller, TurretResourcesUIController resourceButton) {
        // Ownership comes from the turret the resource button shows.
        if (Turret != resourceButton.Turret) {
            return;
        }

        MusicController.SharedController.PlayOneShotSFX(AudioClipWrapper.MainWrapper.GetAudioClip(SwitchResourcesSoundEffectName));

        controller.Root.SwitchTurretUIContainer(resourceButton);
    }

    public void LevelUpBlock(Block block) {
        // The block must sit in this turret, so level-ups for the opponent's blocks are ignored.
        if (block == null || Turret != block.ContainerTurret) {
            return;
        }

        MusicController.SharedController.PlayOneShotSFX(AudioClipWrapper.MainWrapper.GetAudioClip(LevelUpSoundEffectName));

        Turret.LevelUpBlock(block);
    }

    public void UsePowerUp(Turret turret) {
        // The power-up cell names a turret, and only this controller's own turret is powered up.
        if (Turret != turret) {
            return;
        }

        MusicController.SharedController.PlayOneShotSFX(AudioClipWrapper.MainWrapper.GetAudioClip(PowerUpSoundEffectName));

        Turret.UsePowerUp();
    }
}
