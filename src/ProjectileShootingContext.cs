/*
 * Spawns and launches the visual projectile for one effect fired from an actor at a target.
 * SetupProjectile clones the prefab named by the current animation at its attachment point, places
 * it beside the unit, plays the start sound and hands it to SetupProjectileTrajectory. That method
 * destroys the projectile when there is no target. Otherwise it lets the effect visit the
 * projectile to size and time it, colors it, applies Elapsed as a duration offset and starts it
 * toward TargetTransform.
 */
using System;
using UnityEngine;

public class ProjectileShootingContext {
	/// <summary>
	/// Time already spent in this shot, subtracted from the projectile's flight duration.
	/// </summary>
	private float elapsed;

	public ProjectileShootingContext(AbilityEffect effect, Transform actorSceneTransform, Transform targetTransform) {
		Effect = effect;
		ActorSceneTransform = actorSceneTransform;
		TargetTransform = targetTransform;
		Elapsed = 0;
	}

	public AbilityEffect Effect {
		get;
		set;
	}

	public Transform ActorSceneTransform {
		get;
		set;
	}

	public Transform TargetTransform {
		get;
		set;
	}

	public float Elapsed {
		get {
			return elapsed;
		}
		set {
			elapsed = value;
		}
	}

	public void SetupProjectile(CharacterSceneAnimation currentAnimation, UnitSceneComponent unitComponent) {
		ProjectileSceneComponent projectileComponentPrefab;
		Transform projectileAttachmentTransform;
		// The assignments inside the condition capture the prefab and attachment point, and the
		// method returns if the animation or either of them is missing.
		if (currentAnimation == null || (projectileComponentPrefab = currentAnimation.ProjectileComponentPrefab) == null || (projectileAttachmentTransform = currentAnimation.ProjectileAttachmentTransform) == null) {
			return;
		}
		var projectile = UnityEngine.Object.Instantiate(projectileComponentPrefab, projectileAttachmentTransform.position, Quaternion.identity) as ProjectileSceneComponent;
		SetupProjectile(projectile, projectileComponentPrefab, projectileAttachmentTransform, unitComponent);
	}

	void SetupProjectile(ProjectileSceneComponent projectile, ProjectileSceneComponent projectilePrefab, Transform projectileAttachmentTransform, UnitSceneComponent unitComponent) {
		if (projectile == null) {
			return;
		}
		projectile.name = projectilePrefab.name;
		// Parented to the unit's parent rather than the unit, so the projectile does not follow
		// the shooter as it moves.
		projectile.transform.parent = unitComponent.transform.parent;
		projectile.transform.position = projectileAttachmentTransform.position;
		projectile.PlayStartSoundEffect();
		// Projectiles spawned here start white; other callers can pass their own color to
		// SetupProjectileTrajectory.
		SetupProjectileTrajectory(projectile, Color.white);
	}

	public void SetupProjectileTrajectory(ProjectileSceneComponent projectileComponent, Color color) {
		if (projectileComponent == null || Effect == null || HadToDestroyProjectile(projectileComponent)) {
			return;
		}
		Effect.Accept(projectileComponent);
		projectileComponent.EffectColor = color;
		SetupProjectileMovement(projectileComponent);
	}

	/// <summary>
	/// Has a side effect: a projectile with no target is destroyed here, and true tells the caller
	/// to stop.
	/// </summary>
	bool HadToDestroyProjectile(ProjectileSceneComponent projectileComponent) {
		var shouldDestroyProjectile = TargetTransform == null;
		if (shouldDestroyProjectile) {
			UnityEngine.Object.Destroy(projectileComponent.gameObject);
		}
		return shouldDestroyProjectile;
	}

	void SetupProjectileMovement(ProjectileSceneComponent projectileComponent) {
		// The offset call dereferences TrajectoryController, so it is skipped when there is none;
		// SetupTrajectory copes with a missing controller by only turning toward the target.
		if (projectileComponent.TrajectoryController != null) {
			projectileComponent.SetMovementDurationOffset(Elapsed);
		}
		projectileComponent.SetupTrajectory(TargetTransform);
	}
}
