/*
 * Drives one spawned projectile from launch to impact. A visit with a UnitAttackEffect scales the
 * projectile by the effect's base damage, sets the flight's base duration from the effect's delay
 * and matches the animator speed to that duration. SetMovementDurationOffset then subtracts time
 * already spent, and SetupTrajectory aims the object at the target and starts its
 * MovementController. When movement ends, the finish sound plays and the game object is destroyed.
 * A sound plays only when its name matches an entry in ProjectileSounds.
 */
using System;
using UnityEngine;

public class ProjectileSceneComponent : MonoBehaviour, IFoundationVisitor {
	/// <summary>
	/// Key under which the elapsed-time offset is stored on the trajectory's MovementDuration.
	/// </summary>
	public const string ElapsedOffsetName = "ProjectileShootingContextElapsed";

	[SerializeField]
	private Renderer mainRenderer;
	[SerializeField]
	private MovementController trajectoryController;
	[SerializeField]
	private Animator projectileAnimator;
	[SerializeField]
	private Transform damageScaleTransform;
	[SerializeField]
	private string startSoundEffect;
	[SerializeField]
	private string finishSoundEffect;
	[SerializeField]
	private ActorSceneSounds projectileSounds;
	/// <summary>
	/// Kept apart from the material so Visit(UnitAttackEffect) can write it back to the renderer.
	/// </summary>
	private Color effectColor;

	public Renderer MainRenderer {
		get {
			return mainRenderer;
		}
	}

	public MovementController TrajectoryController {
		get {
			return trajectoryController;
		}
	}

	public Animator ProjectileAnimator {
		get {
			return projectileAnimator;
		}
	}

	public Transform DamageScaleTransform {
		get {
			return damageScaleTransform;
		}
	}

	public string StartSoundEffect {
		get {
			return startSoundEffect;
		}
	}

	public string FinishSoundEffect {
		get {
			return finishSoundEffect;
		}
	}

	public ActorSceneSounds ProjectileSounds {
		get {
			return projectileSounds;
		}
	}

	public Color EffectColor {
		get {
			return effectColor;
		}
		// Pushes the color to the renderer's material at once; without a renderer the value is
		// still stored.
		set {
			effectColor = value;
			if (MainRenderer != null) {
				MainRenderer.material.color = effectColor;
			}
		}
	}

	public void PlayStartSoundEffect() {
		PlaySoundEffect(StartSoundEffect);
	}

	/// <summary>
	/// Returns quietly for an empty name, a missing or empty sound list, or a name with no matching
	/// config.
	/// </summary>
	private void PlaySoundEffect(string soundEffect) {
		if (string.IsNullOrEmpty(soundEffect) || ProjectileSounds == null || ProjectileSounds.SoundConfigs.Count == 0) {
			return;
		}
		var clipName = GetSoundEffectClipName(soundEffect);
		if (clipName == null) {
			return;
		}
		MusicController.SharedController.PlayOneShotSFX(AudioClipWrapper.MainWrapper.GetAudioClip(clipName, false));
	}

	/// <summary>
	/// Linear search in which the first config whose SoundToPlay equals the name wins, so duplicate
	/// names resolve to the earliest entry.
	/// </summary>
	private string GetSoundEffectClipName(string soundEffect) {
		foreach (var soundConfig in ProjectileSounds.SoundConfigs) {
			if (soundConfig.SoundToPlay.Equals(soundEffect)) {
				return soundConfig.ClipName;
			}
		}
		return null;
	}

	public void SetupTrajectory(Transform targetTransform) {
		transform.LookAt(targetTransform);
		BeginMoving(targetTransform);
	}

	private void BeginMoving(Transform targetTransform) {
		if (TrajectoryController == null) {
			return;
		}
		// Removing before adding leaves a single subscription even if the trajectory is set up
		// more than once.
		TrajectoryController.MovementEnded -= TrajectoryMovementEnded;
		TrajectoryController.MovementEnded += TrajectoryMovementEnded;
		TrajectoryController.ToTransform = targetTransform;
		TrajectoryController.BeginMoving();
	}

	/// <summary>
	/// Unsubscribes before destroying so the controller does not keep calling into a destroyed
	/// component.
	/// </summary>
	public void TrajectoryMovementEnded(MovementController controller) {
		if (TrajectoryController == null) {
			return;
		}
		PlaySoundEffect(FinishSoundEffect);
		TrajectoryController.MovementEnded -= TrajectoryMovementEnded;
		Destroy(gameObject);
	}

	private void ResizeProjectile(float damage) {
		var scaleTransform = GetScaleTransform();
		if (scaleTransform == null) {
			return;
		}
		// Damage becomes a uniform scale: a base damage of 2 gives localScale (2, 2, 2).
		scaleTransform.localScale = new Vector3(damage, damage, damage);
	}

	private Transform GetScaleTransform() {
		// Falls back to the main renderer's transform; the only caller has already checked
		// MainRenderer for null.
		if (DamageScaleTransform == null) {
			return MainRenderer.transform;
		}
		return DamageScaleTransform;
	}

	private void SetAnimatorSpeed(float delay) {
		if (ProjectileAnimator == null) {
			return;
		}
		// Speed is the inverse of the duration, so a duration of 0.5 gives speed 2 and a
		// one-second clip spans the whole flight.
		ProjectileAnimator.speed = 1.0f / delay;
	}

	/// <summary>
	/// Needs TrajectoryController to be set, which the caller checks; the animator speed is
	/// re-derived from CompositeValue after the offset is applied.
	/// </summary>
	public void SetMovementDurationOffset(float elapsed) {
		TrajectoryController.MovementDuration.SetOffset(ElapsedOffsetName, -elapsed);
		SetAnimatorSpeed(TrajectoryController.MovementDuration.CompositeValue);
	}

	#region IFoundationVisitor implementation
	/// <summary>
	/// Only the UnitAttackEffect overload does any work; the other visits leave the projectile
	/// unchanged.
	/// </summary>
	public void Visit(Actor actor) {
	}

	public void Visit(CombatActor actor) {
	}

	public void Visit(Block block) {
	}

	public void Visit(Unit unit) {
	}

	public void Visit(Collectible collectible) {
	}

	public void Visit(AbilityEffect effect) {
	}

	public void Visit(UnitAttackEffect effect) {
		if (effect == null || MainRenderer == null || TrajectoryController == null) {
			return;
		}
		ResizeProjectile(effect.BaseDamage.Amount);
		// Because the shooting context calls Accept before assigning EffectColor, this writes the
		// earlier color, and the setter then overwrites it.
		MainRenderer.material.color = EffectColor;
		// Effect.Delay becomes the base flight duration; the elapsed offset is added separately.
		TrajectoryController.MovementDuration.BaseValue = effect.Delay;
		SetAnimatorSpeed(TrajectoryController.MovementDuration.CompositeValue);
	}

	public void Visit(UnitCreationEffect effect) {
	}

	public void Visit(UnitHealingEffect effect) {
	}
	#endregion
}
