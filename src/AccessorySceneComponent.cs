/*
 * Drives a spawned accessory object for an ability effect. It counts elapsed time each frame,
 * fires animator triggers from a timed list once their delays pass, and advances a projectile
 * context's own clock alongside. Setting CharacterComponent subscribes to the character's spawn
 * events: spawn start rewinds the projectile clock, and spawn finish sets up the projectile and
 * then unsubscribes. SetupTrajectory aims the object at a target and starts its
 * MovementController; when that movement ends, the object destroys itself. Visiting a
 * UnitAttackEffect sets the travel duration to the effect's delay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AccessorySceneComponent : MonoBehaviour, IFoundationVisitor {

	public const string ElapsedOffsetName = "AccessoryContextElapsed";

	[SerializeField] private MovementController trajectoryController;

	[SerializeField] private Animator accessoryAnimator;

	[SerializeField] private List<TimedAnimationConfig> accessoryAnimations;
	
	private float elapsed = 0;
	/// <summary>
	/// Index of the next entry in accessoryAnimations to fire. It only grows, so each entry fires
	/// at most once and entries fire in list order.
	/// </summary>
	private int currentAnimationIndex;

	private ProjectileShootingContext projectileShootingContext;


	public MovementController TrajectoryController {get {return this.trajectoryController;}}

	public Animator AccessoryAnimator {get {return this.accessoryAnimator;}}
	
	public List<TimedAnimationConfig> AccessoryAnimations {get {return this.accessoryAnimations;}}

	public AbilityEffect Effect {
		get;
		set;
	}
	
	public Transform ActorSceneTransform{
		get;
		set;
	}
	
	public Transform TargetTransform{
		get;
		set;
	}
	
	/// <summary>
	/// Every assignment, including the per-frame increment in Update, rechecks the next timed
	/// animation. Triggers therefore depend on this setter and not on a separate timer.
	/// </summary>
	public float Elapsed{
		get { return this.elapsed; }
		set { 
			this.elapsed = value;
			SetupAccessoryAnimation();
		}
	}
	
	private CharacterSceneComponent characterComponent;
	
	public CharacterSceneComponent CharacterComponent{
		get { return this.characterComponent; }
		set { 
			characterComponent = value;
			BeginListeningToCharacterEvents();
		}
	}

	/// <summary>
	/// Resetting to zero here lets an animation with a zero delay fire on the first frame.
	/// </summary>
	public void Start () {
		Elapsed = 0f;
	}
	
	public void Update () {
		this.Elapsed += Time.deltaTime;
		if (this.projectileShootingContext != null)
			this.projectileShootingContext.Elapsed += Time.deltaTime;
	}
	
	
	/// <summary>
	/// If any argument is null, nothing changes, so the previous effect and projectile context stay
	/// in place.
	/// </summary>
	public void SetupAccessory(AbilityEffect effect, Transform transform, Transform targetTransform)  {
		if (effect == null || transform == null || targetTransform == null)
			return;
		
		this.Effect = effect;
		this.ActorSceneTransform = transform;
		this.TargetTransform = targetTransform;

		this.projectileShootingContext = new ProjectileShootingContext(effect, transform, targetTransform);
	}
	
	private void BeginListeningToCharacterEvents() {
		if (this.CharacterComponent == null)
			return;

		this.CharacterComponent.SpawnAnimationDidStart += this.SpawnDidStart;
		this.CharacterComponent.SpawnAnimationDidFinish += this.SpawnDidFinish;
	}

	private void SpawnDidStart (CharacterSceneComponent characterComponent) {
		if (characterComponent == null || this.projectileShootingContext == null)
			return;

		this.projectileShootingContext.Elapsed = 0;
	}

	/// <summary>
	/// Runs once. Unsubscribing afterwards keeps a later spawn of the same character from setting
	/// up a second projectile.
	/// </summary>
	private void SpawnDidFinish (CharacterSceneComponent characterComponent) {
		if (characterComponent == null || this.projectileShootingContext == null)
			return;

		this.projectileShootingContext.SetupProjectile(characterComponent.CurrentAnimation, characterComponent.UnitComponent);

		EndListeningToCharacterEvents();
	}
				
	private void EndListeningToCharacterEvents() {
		if (this.CharacterComponent == null)
			return;
		
		this.CharacterComponent.SpawnAnimationDidStart -= this.SpawnDidStart;
		this.CharacterComponent.SpawnAnimationDidFinish -= this.SpawnDidFinish;
	}

	public void SetupTrajectory(Transform targetTransform) {

		this.transform.LookAt(targetTransform);

		BeginMoving(targetTransform);
	}

	/// <summary>
	/// Removing the handler before adding it keeps repeated calls from subscribing twice.
	/// </summary>
	private void BeginMoving(Transform targetTransform)	
	{
		if (this.TrajectoryController == null)
			return;
		
		this.TrajectoryController.MovementEnded -= this.TrajectoryMovementEnded;
		this.TrajectoryController.MovementEnded += this.TrajectoryMovementEnded;

		this.TrajectoryController.ToTransform = targetTransform;
		this.TrajectoryController.BeginMoving();
	}
	
	public void TrajectoryMovementEnded(MovementController controller) {
		if (this.TrajectoryController == null)
			return;
		
		this.TrajectoryController.MovementEnded -= this.TrajectoryMovementEnded;

		// Clearing the context stops Update from advancing it before the object is destroyed.
		this.projectileShootingContext = null;
		Destroy(this.gameObject);
	}

	private void SetupAccessoryAnimation () {
		if (this.AccessoryAnimator == null || this.AccessoryAnimations.Count == 0 || this.currentAnimationIndex >= this.AccessoryAnimations.Count)
			return;

		PlayAccessoryAnimationIfNeeded();
	}

	/// <summary>
	/// Only one entry is checked per call. Example: delays 0 and 0.5 fire at Start and at the first
	/// frame where Elapsed reaches 0.5. Two entries that share a delay fire on consecutive calls.
	/// </summary>
	private void PlayAccessoryAnimationIfNeeded() {
		if (this.Elapsed >= this.AccessoryAnimations [this.currentAnimationIndex].Delay) {
			this.AccessoryAnimator.SetTrigger(this.AccessoryAnimations[this.currentAnimationIndex].TriggerName);
			this.currentAnimationIndex++;
		}
	}

	#region IFoundationVisitor implementation
	public virtual void Visit (Actor actor)
	{
	}
	
	public virtual void Visit (CombatActor actor)
	{
	}
	
	public virtual void Visit (Block block)
	{
	}
	
	public virtual void Visit (Unit unit)
	{
	}
	
	public virtual void Visit (Collectible collectible)
	{
		
	}
	
	public virtual void Visit (AbilityEffect effect)
	{
			
	}

	public virtual void Visit (UnitAttackEffect effect)
	{
		if (effect == null || this.TrajectoryController == null)
			return;

		// Makes the accessory's travel time equal the attack effect's delay.
		this.TrajectoryController.MovementDuration.BaseValue = effect.Delay;
	}

	public virtual void Visit (UnitCreationEffect effect)
	{
		
	}

	public virtual void Visit (UnitHealingEffect effect)
	{
		
	}
	#endregion

}
