/*
 * Base scene behaviour for actors that shows combat feedback and attaches modifier visuals. Taking
 * damage spawns a hit effect under this object at the target transform, except for continuous
 * damage and actors not in combat. Each modifier visual is looked up in the shared battlefield
 * config, instantiated beside this object and set up against the actor's transform. It is kept per
 * ModifierContext until removed; removal restores the idle animation and destroys the visual. The
 * empty virtual methods are hooks for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorSceneComponent : MonoBehaviour, IFoundationVisitor {
	[SerializeField] private GameObject creationEffectPrefab;
	[SerializeField] private GameObject damageHitEffect;

	private Color positiveColor;
	private Color negativeColor;
	private Dictionary<ModifierContext, ModifierSceneComponent> modifierComponents;
	
	public GameObject CreationEffectPrefab {
		get { return this.creationEffectPrefab; }
	}
	
	public GameObject DamageHitEffect {
		get { return this.damageHitEffect; }
	}

	public virtual Color PositiveColor {
		get { return this.positiveColor;}
		set { this.positiveColor = value; }
	}
	
	public virtual Color NegativeColor {
		get { return this.negativeColor;}
		set { this.negativeColor = value; }
	}

	public virtual Transform GetTargetTransform (){
		return this.transform;
	}
	
	/// <summary>
	/// Created on first read, so it is never null.
	/// </summary>
	public Dictionary<ModifierContext, ModifierSceneComponent> ModifierComponents {
		get { return modifierComponents ?? (modifierComponents = new Dictionary<ModifierContext, ModifierSceneComponent>());}
	}
	
	private Dictionary<Actor, Transform> transformsForActor;
	
	public Dictionary<Actor, Transform> TransformsForActor {
		get { return this.transformsForActor; }
		// The subclass hooks run on the old dictionary before the swap and on the new one after
		// it, so an actor can move its entries from one dictionary to the other.
		set { 
			RemoveFromTransforms();
			this.transformsForActor = value; 
			AddToTransforms();
		}
	}

	public virtual void RemoveFromTransforms () {
	}

	public virtual void AddToTransforms() {
		
	}
	
	public void DidTakeDamage(CombatActor actor, FloatLinearAttribute damage, Context context) {
		Transform actorTransform;
		
		// The assignment inside the condition fetches the target transform once. A null transform,
		// like a continuous context, ends the method without spawning an effect.
		if (this.DamageHitEffect == null || actor == null || !actor.IsInCombat || (actorTransform = this.GetTargetTransform ()) == null || context.IsContinuous)
			return;
		
		GameObject damageHitEffectInScene = Instantiate(this.DamageHitEffect, actorTransform.position, Quaternion.identity) as GameObject;
		damageHitEffectInScene.name = this.DamageHitEffect.name;
		// Parenting to this object makes the effect follow it and be destroyed with it.
		damageHitEffectInScene.transform.parent = this.transform;
	}

	public void AddModifierComponent(ModifierContext modifierContext, Transform actorSceneTransform){
		Modifier modifier = modifierContext.Modifier;
		
		BattlefieldModifiersSceneConfig modifiersConfig = BattlefieldModifiersSceneConfig.SharedConfig;
		
		// A modifier with no scene config gets no visual and no entry in ModifierComponents.
		ModifierSceneConfig config = modifiersConfig.GetConfig(modifier);
		
		if (config == null)
			return;
		
		GameObject modifierComponentInScene = (GameObject) GameObject.Instantiate(config.ElementComponent.gameObject);
		
		if (modifierComponentInScene == null)
			return;
		
		modifierComponentInScene.name = config.ElementComponent.name;
		
		// The visual becomes a sibling of this object under its parent and is placed at the
		// actor's position.
		modifierComponentInScene.transform.parent = this.transform.parent;
		
		modifierComponentInScene.transform.position = actorSceneTransform.position;

		this.SetupModifierComponent(modifierComponentInScene.GetComponent<ModifierSceneComponent> (), modifierContext, actorSceneTransform);
	}
	
	private void SetupModifierComponent(ModifierSceneComponent modifierComponent, ModifierContext modifierContext, Transform actorSceneTransform ) 
	{
		if (modifierComponent == null || actorSceneTransform == null)
			return;
		
		modifierComponent.TransformHierarchyFacade.ParentTransformFacade = actorSceneTransform;
		
		modifierComponent.SetupModifier(modifierContext, actorSceneTransform);
		
		// The indexer replaces any visual already stored for the same context.
		this.ModifierComponents [modifierContext] = modifierComponent;

		// Subclasses decide how the named animation plays; an empty name skips it.
		if (!string.IsNullOrEmpty(modifierComponent.ModifierAnimation))
			this.HandlePlayAnimation(modifierComponent.ModifierAnimation);

	}

	public virtual void HandlePlayAnimation (string animationName) {

	}
	
	public virtual void ResetToIdle(string animationName) {

	}
	
	public void RemoveModifierComponent(ModifierContext modifierContext) {
		ModifierSceneComponent modifierComponent;
		
		// A null or unknown context returns without touching any animation.
		if (modifierContext == null || !this.ModifierComponents.TryGetValue(modifierContext, out modifierComponent))
			return;

		this.ResetToIdle(modifierComponent.ModifierAnimation);

		GameObject.Destroy(modifierComponent.gameObject);
		this.ModifierComponents.Remove(modifierContext);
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
		
	}
	
	public virtual void Visit (UnitCreationEffect effect)
	{
		
	}
	
	public virtual void Visit (UnitHealingEffect effect)
	{
		
	}
	#endregion

}
