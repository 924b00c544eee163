/*
 * Drives one character's Animator, sounds, movement and spawned prefabs from whichever
 * CharacterSceneAnimation is current. Assigning CurrentAnimation, directly or through
 * PlayAnimation, resets the idle trigger and every registered trigger and then fires the
 * animation's own trigger; SetIdle clears it again. Animator events arrive as strings through
 * AnimationEventRaised and are sent through a name-to-method table. The attack windup events act
 * on the projectile context that ShootProjectile records and Update ages each frame. Spawn windup
 * events are re-raised as SpawnAnimationDidStart and SpawnAnimationDidFinish, and the end of the
 * death animation is reported to UnitComponent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CharacterSceneComponent : MonoBehaviour
{
	/// <summary>
	/// These names are the keys of AnimationEventHandlers, so they must match the strings that
	/// reach AnimationEventRaised exactly, case included.
	/// </summary>
	public const string AttackAnimationWindupStartedEventName = "AttackAnimationWindupStarted";
	public const string AttackAnimationWindupFinishedEventName = "AttackAnimationWindupFinished";
	public const string DeathAnimationStartedEventName = "DeathAnimationStarted";
	public const string DeathAnimationFinishedEventName = "DeathAnimationFinished";
	public const string SpawnAnimationWindupStartedEventName = "SpawnAnimationWindupStarted";
	public const string SpawnAnimationWindupFinishedEventName = "SpawnAnimationWindupFinished";
	/// <summary>
	/// SetIdle sets this trigger, and SetAnimationTrigger resets it before firing a new animation,
	/// so a pending idle request does not win over the new trigger.
	/// </summary>
	public const string ResetIdleTriggerName = "ResetIdle";

	public event Action<CharacterSceneComponent> SpawnAnimationDidStart;
	public event Action<CharacterSceneComponent> SpawnAnimationDidFinish;

	[SerializeField]
	private Transform targetTransform;

	[SerializeField]
	private MovementController movementController;

	[SerializeField]
	private AudioSource audioSource;

	Animator animator;
	List<string> animationsTriggerNames;
	Dictionary<string, Action> animationEventHandlers;
	CharacterSceneAnimation currentAnimation;
	ProjectileShootingContext projectileShootingContext;

	public UnitSceneComponent UnitComponent { get; set; }
	/// <summary>
	/// Uses Unity's overloaded null, so an unassigned or destroyed target falls back to this
	/// object's transform, and that fallback is cached in the field.
	/// </summary>
	public Transform TargetTransform { get { return targetTransform != null ? targetTransform : (targetTransform = transform); } }
	public MovementController MovementController { get { return movementController; } }
	public AudioSource AudioSource { get { return audioSource; } }
	/// <summary>
	/// Fetched once and cached; the ?? test checks a real null reference, not Unity's
	/// destroyed-object null.
	/// </summary>
	public Animator Animator { get { return animator ?? (animator = GetComponent<Animator>()); } }
	/// <summary>
	/// Every name in this list is reset before each new trigger fires; a null assignment makes the
	/// next read create a new empty list.
	/// </summary>
	public List<string> AnimationsTriggerNames { get { return animationsTriggerNames ?? (animationsTriggerNames = new List<string>()); } set { animationsTriggerNames = value; } }
	/// <summary>
	/// Built on first use. AnimationEventRaised drops names that are not keys here.
	/// </summary>
	Dictionary<string, Action> AnimationEventHandlers { get { return animationEventHandlers ?? (animationEventHandlers = new Dictionary<string, Action>() { { AttackAnimationWindupStartedEventName, AttackAnimationWindupStarted }, { AttackAnimationWindupFinishedEventName, AttackAnimationWindupFinished }, { DeathAnimationStartedEventName, DeathAnimationStarted }, { DeathAnimationFinishedEventName, DeathAnimationFinished }, { SpawnAnimationWindupStartedEventName, SpawnAnimationWindupStarted }, { SpawnAnimationWindupFinishedEventName, SpawnAnimationWindupFinished } }); } }
	
	public CharacterSceneAnimation CurrentAnimation {
		get { return currentAnimation; }
		// Any assignment, including null or the same animation, runs SetAnimationTrigger; for null
		// it returns early and no trigger is touched.
		set {
			currentAnimation = value;
			SetAnimationTrigger();
		}
	}

	/// <summary>
	/// Counts seconds since the last attack windup start, but only while a shot is pending.
	/// </summary>
	public void Update()
	{
		if (projectileShootingContext != null)
		{
			projectileShootingContext.Elapsed += Time.deltaTime;
		}
	}

	public void OnDestroy()
	{
		RemoveAudioSourceFromController();
	}

	/// <summary>
	/// The trigger is set before the sound plays because PlaySoundEffect reads the sound name from
	/// CurrentAnimation.
	/// </summary>
	public void PlayAnimation(CharacterSceneAnimation animation)
	{
		CurrentAnimation = animation;
		PlaySoundEffect();
	}

	void SetAnimationTrigger()
	{
		if (Animator == null || CurrentAnimation == null)
		{
			return;
		}
		// Order: idle reset, then all registered triggers, then the new one. If the new trigger is
		// in AnimationsTriggerNames, it is reset in the loop and set again right after.
		Animator.ResetTrigger(ResetIdleTriggerName);
		ResetAnimationsTriggers();
		Animator.SetTrigger(CurrentAnimation.AnimatorTriggerName);
	}

	public void ResetAnimationsTriggers()
	{
		foreach(var triggerName in AnimationsTriggerNames)
		{
			Animator.ResetTrigger(triggerName);
		}
	}

	/// <summary>
	/// Only records what to shoot; the projectile is built when the windup-finished event arrives.
	/// A second call before then replaces the pending context.
	/// </summary>
	public void ShootProjectile(AbilityEffect effect, Transform targetTransform)
	{
		if (CurrentAnimation == null || CurrentAnimation.ProjectileComponentPrefab == null)
		{
			return;
		}
		projectileShootingContext = new ProjectileShootingContext(effect, transform, targetTransform);
	}

	public void PlaySoundEffect()
	{
		// Gives up silently when there is no source, no sound name, or no sound configs to map the
		// name to a clip.
		if (AudioSource == null || CurrentAnimation == null || string.IsNullOrEmpty(CurrentAnimation.SoundEffect) || UnitComponent == null || UnitComponent.CharacterSounds == null || UnitComponent.CharacterSounds.SoundConfigs.Count == 0)
		{
			return;
		}

		var soundEffectClipName = GetSoundEffectClipName (CurrentAnimation.SoundEffect);

		if (soundEffectClipName == null)
		{
			return;
		}
		AudioSource.PlayOneShot(AudioClipWrapper.MainWrapper.GetAudioClip(soundEffectClipName));
	}

	/// <summary>
	/// Same lookup and playback, but for an explicit key that does not depend on CurrentAnimation.
	/// </summary>
	public void PlaySoundEffect(string key)
	{
		if (AudioSource == null || UnitComponent == null || string.IsNullOrEmpty(key) || UnitComponent.CharacterSounds == null || UnitComponent.CharacterSounds.SoundConfigs.Count == 0)
		{
			return;
		}

		var soundEffectClipName = GetSoundEffectClipName (key);

		if (soundEffectClipName == null)
		{
			return;
		}
		AudioSource.PlayOneShot(AudioClipWrapper.MainWrapper.GetAudioClip(soundEffectClipName));
	}

	/// <summary>
	/// Linear scan where the first config whose SoundToPlay equals the name wins, so later
	/// duplicates are never used. Returns null when nothing matches. Callers have already checked
	/// UnitComponent and CharacterSounds.
	/// </summary>
	string GetSoundEffectClipName(string soundName)
	{
		foreach (var soundConfig in UnitComponent.CharacterSounds.SoundConfigs) {
			if (soundConfig.SoundToPlay.Equals (soundName))
				return soundConfig.ClipName;
		}
		return null;
	}

	public void MoveCharacter(AbilityActivationContext abilityActivationContext, AbilityEffect effect, AbilityEffectContext context, Transform targetTransform)
	{
		// The move needs "TotalDelay" in the effect context. The cast below unboxes, so the stored
		// value must be a boxed float; a boxed int or double throws InvalidCastException.
		if (MovementController == null || targetTransform == null || abilityActivationContext == null || effect == null || context == null || !context.Data.ContainsKey("TotalDelay"))
		{
			return;
		}
		
		// Any move already running is cancelled before the controller is reconfigured.
		MovementController.CancelMoving();

		float movementDuration = (float)context.Data["TotalDelay"];
		MovementController.TargetOffset = CurrentAnimation.TargetOffset;
		MovementController.MovementDuration = new FloatLinearAttribute(movementDuration);
		MovementController.ToTransform = targetTransform;
		// One subscription is made per move, and MovementIsEnded removes it, so each move's end is
		// handled once.
		MovementController.MovementEnded += MovementIsEnded;
		MovementController.BeginMoving();
	}

	void MovementIsEnded (MovementController controller)
	{
		// Unsubscribes before the checks so the handler is removed even when nothing is spawned.
		MovementController.MovementEnded -= MovementIsEnded;
		if (controller == null || CurrentAnimation == null || CurrentAnimation.PrefabAttachmentTransform == null || CurrentAnimation.PrefabToInstanciate == null)
		{
			return;
		}
		// The prefab is placed at the attachment's world pose and is not parented.
		var obj = Instantiate(CurrentAnimation.PrefabToInstanciate, CurrentAnimation.PrefabAttachmentTransform.position, CurrentAnimation.PrefabAttachmentTransform.rotation) as GameObject;

		SetupGameObject(obj);
	}

	void SetupGameObject(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		obj.name = CurrentAnimation.PrefabToInstanciate.name;
		// SendMessage calls SetupParentTransform on every script of the new object, for example
		// ParticleSystemSceneComponent, passing this component.
		obj.SendMessage("SetupParentTransform", this);
	}

	public void SpawnAccessory(AbilityEffect effect, AbilityEffectContext context, Transform targetTransform)
	{
		if (CurrentAnimation == null || CurrentAnimation.AccessoryComponentPrefab == null || CurrentAnimation.AccessoryAttachmentTransform == null)
		{
			return;
		}
		var accessoryComponent = Instantiate(CurrentAnimation.AccessoryComponentPrefab, CurrentAnimation.AccessoryAttachmentTransform.position, CurrentAnimation.AccessoryAttachmentTransform.rotation) as AccessorySceneComponent;

		if (accessoryComponent == null)
		{
			return;
		}
		accessoryComponent.name = CurrentAnimation.AccessoryComponentPrefab.name;
		// The accessory is parented to the unit, not to this character. The character's own
		// transform is passed below as the source.
		accessoryComponent.transform.parent = UnitComponent.transform;
		SetupAccessory(accessoryComponent, effect, transform, targetTransform);
	}

	void SetupAccessory(AccessorySceneComponent accessoryComponent, AbilityEffect effect, Transform transform, Transform targetTransform)
	{
		// Setup order: link the character, configure, let the effect visit the accessory, and set
		// the trajectory last.
		if (accessoryComponent == null || effect == null || HadToDestroyAccessory(accessoryComponent))
		{
			return;
		}
		accessoryComponent.CharacterComponent = this;
		accessoryComponent.SetupAccessory(effect, transform, targetTransform);
		effect.Accept (accessoryComponent);
		accessoryComponent.SetupTrajectory(targetTransform);
	}

	bool HadToDestroyAccessory(AccessorySceneComponent accessoryComponent)
	{
		// When there is no target transform, the fresh accessory is destroyed and true stops the
		// setup.
		var shouldDestroy = TargetTransform == null;
		if (shouldDestroy)
		{
			Destroy(accessoryComponent.gameObject);
		}
		return shouldDestroy;
	}

	public void SetIdle()
	{
		Animator.SetTrigger(ResetIdleTriggerName);
		// Clearing the animation through the property does no trigger reset because of the null
		// check. Dropping the context means a later windup-finished event shoots nothing.
		CurrentAnimation = null;
		projectileShootingContext = null;
	}

	public void AnimationEventRaised(string eventName)
	{
		Action eventHandler;
		// Null and unknown event names are ignored.
		if (eventName == null || !AnimationEventHandlers.TryGetValue(eventName, out eventHandler))
		{
			return;
		}
		eventHandler();
	}

	void AttackAnimationWindupStarted()
	{
		if (projectileShootingContext == null)
		{
			return;
		}
		projectileShootingContext.Elapsed = 0;
	}

	void AttackAnimationWindupFinished()
	{
		if (projectileShootingContext == null)
		{
			return;
		}
		// Builds the projectile from the current animation and unit, then clears the context, so
		// each ShootProjectile yields at most one projectile.
		projectileShootingContext.SetupProjectile(CurrentAnimation, UnitComponent);
		projectileShootingContext = null;
	}

	void SpawnAnimationWindupStarted()
	{
		EventUtilities.Notify (SpawnAnimationDidStart, this);
	}

	void SpawnAnimationWindupFinished()
	{
		EventUtilities.Notify (SpawnAnimationDidFinish, this);
	}

	void DeathAnimationStarted()
	{
		if (UnitComponent == null || CurrentAnimation == null || CurrentAnimation.PrefabToInstanciate == null || CurrentAnimation.PrefabAttachmentTransform == null)
		{
			return;
		}
		// Placed at the attachment position with identity rotation and not parented, so it stays
		// where the character died.
		var deathPrefab = Instantiate(CurrentAnimation.PrefabToInstanciate, CurrentAnimation.PrefabAttachmentTransform.position, Quaternion.identity) as GameObject;
		deathPrefab.name = CurrentAnimation.PrefabToInstanciate.name;
	}

	void DeathAnimationFinished()
	{
		if (UnitComponent == null)
		{
			return;
		}
		// The unit decides what happens after the death animation.
		UnitComponent.CharacterDeathAnimationFinished(this);
	}

	/// <summary>
	/// The caller decides when to register; OnDestroy undoes it.
	/// </summary>
	public void AddAudioSourceToController()
	{
		if (AudioSource == null)
		{
			return;
		}
		MusicController.SharedController.AddAudioSource(AudioSource);
	}
	
	public void RemoveAudioSourceFromController()
	{
		// Skips removal when no shared MusicController exists.
		if (AudioSource == null || !MusicController.IsSharedControllerCreated)
		{
			return;
		}
		MusicController.SharedController.RemoveAudioSource(AudioSource);
	}
}
