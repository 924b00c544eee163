#region Using Directives

using System;
using System.Collections.Generic;

using UnityEngine;

#endregion

/// <summary>
/// Unit Scene Component.
/// </summary>
public class UnitSceneComponent : ActorSceneComponent {

  #region Constants

  public const string DeathAnimationName = "Death";
  public const string SpawnSoundEffectName = "Spawn";

  #endregion

  #region Variables

  [SerializeField]
  private List<CharacterSceneComponent> characterComponents = null;

  [SerializeField]
  private List<CharacterSceneAnimation> characterAnimations = null;

  [SerializeField]
  private ActorSceneSounds characterSounds = null;

  private Unit unit = null;

  #endregion

  #region Accessors

  /// <summary>
  /// Gets the list of characters that belong to this unit scene object.
  /// </summary>
  /// <value>The character components.</value>
  public List<CharacterSceneComponent> CharacterComponents {
    get {
      return characterComponents;
    }
  }

  /// <summary>
  /// Gets the list of all character animations.
  /// </summary>
  /// <value>The character animations.</value>
  public List<CharacterSceneAnimation> CharacterAnimations {
    get {
      return characterAnimations;
    }
  }

  /// <summary>
  /// Gets the character sounds.
  /// </summary>
  /// <value>The character sounds.</value>
  public ActorSceneSounds CharacterSounds {
    get {
      return characterSounds;
    }
  }

  /// <summary>
  /// Gets or sets the unit that this component represents.
  /// </summary>
  /// <value>The unit.</value>
  public Unit Unit {
    get {
      return unit;
    }
    set {
      // Unsubscribing and removing the map entry must run while the old unit is still assigned, so
      // both reach the old unit and not the new one.
      EndListeningToUnitEvents();
      RemoveFromTransforms();

      unit = value;

      // Registration comes before the animation setup, because SetupCharacterAnimations finds the
      // character through TransformsForActor and gets nothing for an unregistered unit.
      AddToTransforms();
      SetupCharacterAnimations();
      // The characters are laid out for the new unit first, so they know it when the creation
      // effect plays their spawn sound.
      SetupCharacterTransforms();
      PlayCreationEffect();
      // Listening starts last, so no event reaches this component before its transforms and
      // animations are ready.
      BeginListeningToUnitEvents();
    }
  }

  /// <summary>
  /// Gets or sets the default transform that this unit should follow if it pivots. This is used for targeting when
  /// a unit moves. This transform acts as the preferred transform to follow. If this component does not have an
  /// override look at transform, we set the default look at transform as its preferred transform to follow.
  /// </summary>
  /// <value>The look at transform.</value>
  public Transform LookAtTransform { get; set; }

  /// <summary>
  /// Gets or sets the override look at transform. This transform acts as the preferred transform to follow by
  /// the unit component.
  /// </summary>
  /// <value>The override look at transform.</value>
  public Transform OverrideLookAtTransform { get; set; }

  /// <summary>
  /// Sets the color of the positive team.
  /// </summary>
  /// <value>The color of the positive.</value>
  public override Color PositiveColor {
    set {
      // Every colour change lays the characters out again, so they are shown and turned to match
      // the current unit.
      base.PositiveColor = value;
      SetupCharacterTransforms();
    }
  }

  /// <summary>
  /// Sets the color of the negative team.
  /// </summary>
  /// <value>The color of the negative.</value>
  public override Color NegativeColor {
    set {
      base.NegativeColor = value;
      SetupCharacterTransforms();
    }
  }

  #endregion

  #region Unity API

  public void OnDestroy() {
    // Setting the unit to null unsubscribes from the old unit and drops its transform entry, so
    // the unit keeps no handlers pointing at this destroyed component.
    Unit = null;
  }

  #endregion

  #region Helpers

  /// <summary>
  /// Plays the creation effect and sound for each of its characters.
  /// </summary>
  private void PlayCreationEffect() {
    // Runs for every non-null character, whether active or not, and does nothing without a unit or
    // a creation prefab.
    if(Unit == null || CreationEffectPrefab == null) {
      return;
    }
    int characterCount = CharacterComponents.Count;
    for(int characterIndex = 0; characterIndex < characterCount; characterIndex++) {
      CharacterSceneComponent character = CharacterComponents[characterIndex];
      if(null == character) {
        continue;
      }
      GameObject creationEffectObject = Instantiate(CreationEffectPrefab, character.transform.position, Quaternion.identity) as GameObject;
      // The effect is parented to the character, so it moves with the character and is destroyed
      // along with it.
      creationEffectObject.transform.parent = character.transform;
      character.PlaySoundEffect(SpawnSoundEffectName);
    }
  }

  /// <summary>
  /// Sets the local positions of the character transforms.
  /// They are hidden or shown based on their position in the list.
  /// When the unit is damaged, characters get removed.
  /// </summary>
  private void SetupCharacterTransforms() {
    if(Unit == null) {
      return;
    }
    int characterCount = CharacterComponents.Count;
    // The ratio feeds the breakpoints below; with float toughness, 30 of 60 gives 0.5.
    float currentToughnessPercent = Unit.CurrentToughness / Unit.Toughness;
    for(int characterIndex = 0; characterIndex < characterCount; characterIndex++) {
      // Breakpoints fall with the index: with 4 characters they are 0.75, 0.5, 0.25 and 0. At 0.5
      // toughness the first character hides and the other three stay. The last character has
      // breakpoint 0, so it stays visible while toughness is zero or more.
      float charactorItemBreakpoint = (float)(characterCount - characterIndex - 1) / (float)characterCount;
      bool isCharacterActive = currentToughnessPercent >= charactorItemBreakpoint;
      CharacterSceneComponent character = CharacterComponents[characterIndex];
      if(character == null) {
        continue;
      }
      character.UnitComponent = this;
      character.gameObject.SetActive(isCharacterActive);
      Transform characterTransform = character.transform;
      Vector3 characterPosition = characterTransform.position;
      Transform lookTransform = GetLookAtTransform();
      // Only the target's x and z are used with the character's own y, so characters turn on the
      // horizontal plane and never tilt.
      characterTransform.LookAt(new Vector3(lookTransform.position.x, characterPosition.y, lookTransform.position.z));
    }
  }

  /// <summary>
  /// Gets the transform that the character should look at.
  /// If this scene has an override look at transform we will return that.
  /// Otherwise we return the default look at transform.
  /// </summary>
  /// <returns>The look at transform.</returns>
  private Transform GetLookAtTransform() {
    if(OverrideLookAtTransform == null) {
      return LookAtTransform;
    }
    return OverrideLookAtTransform;
  }

  /// <summary>
  /// Setups the character animations.
  /// </summary>
  private void SetupCharacterAnimations() {
    if(Unit == null) {
      return;
    }
    CharacterSceneComponent characterComponent = GetCharacterSceneComponent(Unit);
    if(characterComponent == null) {
      return;
    }
    // The trigger names follow the order of CharacterAnimations, and only the character found
    // through the unit's transform gets them.
    List<string> animationTriggerNames = GetAnimationTriggerNameList();
    characterComponent.AnimationsTriggerNames = animationTriggerNames;
  }

  /// <summary>
  /// Gets the animation trigger name list for this unit.
  /// </summary>
  /// <returns>The animation trigger name list.</returns>
  private List<string> GetAnimationTriggerNameList() {
    List<string> animationTriggerNames = new List<string>();
    foreach(CharacterSceneAnimation characterAnimation in CharacterAnimations) {
      animationTriggerNames.Add(characterAnimation.AnimatorTriggerName);
    }
    return animationTriggerNames;
  }

  /// <summary>
  /// Begins listening to a unit's events and updating accordingly.
  /// </summary>
  private void BeginListeningToUnitEvents() {
    if(unit == null) {
      return;
    }
    // Canceled and finished both go to UnitAbilityEnded, so either outcome returns the character
    // to idle.
    Unit.AbilityActivated += UnitAbilityActivated;
    Unit.AbilityCanceled += UnitAbilityEnded;
    Unit.AbilityFinished += UnitAbilityEnded;
    Unit.DidSetCurrentToughness += UnitDidSetCurrentToughness;
    Unit.Dismissed += UnitDismissed;
    Unit.DidTakeDamage += DidTakeDamage;
    Unit.ModifierContextAdded += UnitModifierContextAdded;
    Unit.ModifierContextRemoved += UnitModifierContextRemoved;
  }

  /// <summary>
  /// Unit's ability activated event. Change animation based on this.
  /// </summary>
  /// <param name="unit">Unit.</param>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  public void UnitAbilityActivated(Actor unit, AbilityActivationContext abilityActivationContext) {
    if(!IsUnitValid(unit as CombatActor) || abilityActivationContext == null) {
      return;
    }

    // Each activation context gets its own handler, and UnitAbilityEnded takes it off again when
    // that ability ends.
    abilityActivationContext.EffectActivated += UnitEffectActivated;
  }

  /// <summary>
  /// Unit's ability effect activated event. Change animation based on this.
  /// </summary>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  /// <param name="effect">Ability effect.</param>
  /// <param name="effectContext">Ability effect context.</param>
  public void UnitEffectActivated(AbilityActivationContext abilityActivationContext, AbilityEffect effect, AbilityEffectContext effectContext) {
    if(effectContext == null || abilityActivationContext == null || effect == null) {
      return;
    }

    // Move, accessory and projectile run only when an animation matched the effect's traits. An
    // effect with no matching animation gets no visuals.
    if(BeginAnimationIfNeeded(effectContext, effect, abilityActivationContext)) {
      MoveCharacterIfNeeded(effectContext, effect, abilityActivationContext);
      SpawnAccessoryIfNeeded(effectContext, effect, abilityActivationContext);
      ShootProjectilesIfNeeded(effectContext, effect, abilityActivationContext);
    }
  }

  /// <summary>
  /// Begins the animation if needed.
  /// </summary>
  /// <returns><c>true</c>, if animation was begun, <c>false</c> otherwise.</returns>
  /// <param name="context">Context.</param>
  /// <param name="effect">Effect.</param>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  private bool BeginAnimationIfNeeded(AbilityEffectContext context, AbilityEffect effect, AbilityActivationContext abilityActivationContext) {
    CharacterSceneComponent characterComponent = GetCharacterSceneComponent(abilityActivationContext.Owner);
    if(characterComponent == null) {
      return false;
    }
    CharacterSceneAnimation characterAnimation = GetCharacterAnimation(context, effect, abilityActivationContext);
    OverrideLookAtTransformIfNeeded(characterAnimation, context);
    PlayAnimation(characterComponent, characterAnimation);
    // The result depends only on whether an animation was found. PlayAnimation may still have done
    // nothing.
    return characterAnimation != null;
  }

  /// <summary>
  /// Gets the character scene component.
  /// </summary>
  /// <returns>The character scene component.</returns>
  /// <param name="owner">Owner.</param>
  private CharacterSceneComponent GetCharacterSceneComponent(Actor owner) {
    Transform ownerSceneTransform = GetActorSceneTransform(owner);
    if(ownerSceneTransform == null) {
      return null;
    }
    // GetComponentInParent also checks the transform's own object, then walks up through its
    // parents.
    CharacterSceneComponent characterComponent = ownerSceneTransform.GetComponentInParent<CharacterSceneComponent>();
    return characterComponent;
  }

  /// <summary>
  /// Overrides the look at transform if needed.
  /// </summary>
  /// <param name="characterAnimation">Character animation.</param>
  /// <param name="context">Context.</param>
  private void OverrideLookAtTransformIfNeeded(CharacterSceneAnimation characterAnimation, AbilityEffectContext context) {
    if(characterAnimation == null || context.FirstTarget == null || !characterAnimation.OverrideDefaultLookAtTransform) {
      return;
    }
    // The character then faces the first target for the rest of the time, until the override is
    // replaced.
    OverrideLookAtTransform = GetActorSceneTransform(context.FirstTarget);
    SetupCharacterTransforms();
  }

  /// <summary>
  /// Gets the character animation that is associated with the effect.
  /// </summary>
  /// <returns>The character animation.</returns>
  /// <param name="context">Context.</param>
  /// <param name="effect">Effect.</param>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  private CharacterSceneAnimation GetCharacterAnimation(AbilityEffectContext context, AbilityEffect effect, AbilityActivationContext abilityActivationContext) {
    if(null == abilityActivationContext || null == context || effect == null) {
      return null;
    }
    // The first animation whose traits the effect has is used, so the list order sets the priority
    // when traits overlap.
    foreach(CharacterSceneAnimation characterAnimation in CharacterAnimations) {
      if(effect.HasTraits(characterAnimation.Traits)) {
        return characterAnimation;
      }
    }
    return null;
  }

  /// <summary>
  /// Gets the character animation that has the given name.
  /// </summary>
  /// <returns>The character animation.</returns>
  /// <param name="animationName">Animation name.</param>
  private CharacterSceneAnimation GetCharacterAnimation(string animationName) {
    foreach(CharacterSceneAnimation characterAnimation in CharacterAnimations) {
      // This compares with the asset name, not the animator trigger name, and the match is
      // case-sensitive.
      if(characterAnimation.name.Equals(animationName)) {
        return characterAnimation;
      }
    }
    return null;
  }

  public override void HandlePlayAnimation(string animationName) {
    base.HandlePlayAnimation(animationName);
    if(string.IsNullOrEmpty(animationName)) {
      return;
    }
    PlayAnimation(animationName);
  }

  public override void ResetToIdle(string animationName) {
    base.ResetToIdle(animationName);
    CharacterSceneComponent characterComponent = GetCharacterSceneComponent(Unit);
    if(string.IsNullOrEmpty(animationName) || characterComponent == null) {
      return;
    }
    ResetIdleAnimation(characterComponent);
  }

  /// <summary>
  /// Plays the named animation on the unit's character.
  /// </summary>
  /// <param name="animationName">Animation name.</param>
  private void PlayAnimation(string animationName) {
    CharacterSceneComponent characterComponent = GetCharacterSceneComponent(Unit);
    if(characterComponent == null) {
      return;
    }
    CharacterSceneAnimation characterAnimation = GetCharacterAnimation(animationName);
    PlayAnimation(characterComponent, characterAnimation);
  }

  /// <summary>
  /// Plays the animation based on the character and the character animation data.
  /// </summary>
  /// <param name="characterComponent">Character component.</param>
  /// <param name="characterAnimation">Character animation.</param>
  private void PlayAnimation(CharacterSceneComponent characterComponent, CharacterSceneAnimation characterAnimation) {
    if(characterComponent == null || characterAnimation == null) {
      return;
    }
    characterComponent.PlayAnimation(characterAnimation);
  }

  /// <summary>
  /// Moves the character if needed.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="effect">Effect.</param>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  private void MoveCharacterIfNeeded(AbilityEffectContext context, AbilityEffect effect, AbilityActivationContext abilityActivationContext) {
    // Only effects with the Moving trait move the character. The target comes from the context
    // stored for this effect in the activation context.
    if(effect == null || !effect.HasTrait(AbilityEffect.Trait.Moving) || context == null) {
      return;
    }
    Transform ownerSceneTransform = GetActorSceneTransform(abilityActivationContext.Owner);
    AbilityEffectContext movementContext = abilityActivationContext.EffectContexts[effect];
    CombatActor target = movementContext.FirstTarget;
    Transform targetTransform = GetActorSceneTransform(target);
    CharacterSceneComponent characterComponent = GetCharacterSceneComponent(abilityActivationContext.Owner);
    if(ownerSceneTransform == null || characterComponent == null || targetTransform == null) {
      return;
    }
    MoveCharacter(characterComponent, abilityActivationContext, effect, context, targetTransform);
  }

  /// <summary>
  /// Gets the movement effect.
  /// </summary>
  /// <returns>The movement effect.</returns>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  private AbilityEffect GetMovementEffect(AbilityActivationContext abilityActivationContext) {
    foreach(AbilityEffect effect in abilityActivationContext.EffectContexts.Keys) {
      if(effect.HasTrait(AbilityEffect.Trait.Moving)) {
        return effect;
      }
    }
    return null;
  }

  /// <summary>
  /// Moves the character.
  /// </summary>
  /// <param name="characterComponent">Character component.</param>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  /// <param name="effect">Effect.</param>
  /// <param name="context">Context.</param>
  /// <param name="targetTransform">Target transform.</param>
  private void MoveCharacter(CharacterSceneComponent characterComponent, AbilityActivationContext abilityActivationContext, AbilityEffect effect, AbilityEffectContext context, Transform targetTransform) {
    if(characterComponent == null) {
      return;
    }
    characterComponent.MoveCharacter(abilityActivationContext, effect, context, targetTransform);
  }

  /// <summary>
  /// Shoots the projectiles if needed.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="effect">Effect.</param>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  private void ShootProjectilesIfNeeded(AbilityEffectContext context, AbilityEffect effect, AbilityActivationContext abilityActivationContext) {
    if(effect == null || !effect.HasTrait(AbilityEffect.Trait.Attack) || context == null) {
      return;
    }
    Transform ownerSceneTransform = GetActorSceneTransform(abilityActivationContext.Owner);
    AbilityEffectContext attackContext = abilityActivationContext.EffectContexts[effect];
    CombatActor target = attackContext.FirstTarget;
    Transform targetTransform = GetActorSceneTransform(target);
    CharacterSceneComponent characterComponent = GetCharacterSceneComponent(abilityActivationContext.Owner);
    if(ownerSceneTransform == null || characterComponent == null || targetTransform == null) {
      return;
    }
    ShootProjectile(characterComponent, effect, targetTransform);
  }

  /// <summary>
  /// Gets the attack effect.
  /// </summary>
  /// <returns>The attack effect.</returns>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  private AbilityEffect GetAttackEffect(AbilityActivationContext abilityActivationContext) {
    foreach(AbilityEffect effect in abilityActivationContext.EffectContexts.Keys) {
      if(effect.HasTrait(AbilityEffect.Trait.Attack)) {
        return effect;
      }
    }
    return null;
  }

  /// <summary>
  /// Gets the transform that is associated with the actor.
  /// </summary>
  /// <returns>The actor scene transform.</returns>
  /// <param name="actor">Actor.</param>
  private Transform GetActorSceneTransform(Actor actor) {
    Transform actorSceneTransform;
    // This returns null when the actor is not in TransformsForActor or its transform was
    // destroyed.
    if(actor == null || !TransformsForActor.TryGetValue(actor, out actorSceneTransform) || actorSceneTransform == null) {
      return null;
    }
    ActorSceneComponent actorComponent = actorSceneTransform.GetComponent<ActorSceneComponent>();
    if(actorComponent != null) {
      // When the transform carries an ActorSceneComponent, that component picks the point to aim
      // at, such as the first active character of a unit.
      return actorComponent.GetTargetTransform();
    }
    return actorSceneTransform;
  }

  /// <summary>
  /// Shoots a projectile.
  /// </summary>
  /// <param name="characterComponent">Character component.</param>
  /// <param name="effect">Effect.</param>
  /// <param name="targetTransform">Target transform.</param>
  private void ShootProjectile(CharacterSceneComponent characterComponent, AbilityEffect effect, Transform targetTransform) {
    if(characterComponent == null) {
      return;
    }
    characterComponent.ShootProjectile(effect, targetTransform);
  }

  /// <summary>
  /// Spawns the accessory if needed.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="effect">Effect.</param>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  private void SpawnAccessoryIfNeeded(AbilityEffectContext context, AbilityEffect effect, AbilityActivationContext abilityActivationContext) {
    if(effect == null || context == null) {
      return;
    }
    Transform ownerSceneTransform = GetActorSceneTransform(abilityActivationContext.Owner);
    // An accessory is considered for every effect, whatever its traits. It still needs an owner, a
    // character and a target transform.
    AbilityEffectContext attackContext = abilityActivationContext.EffectContexts[effect];
    CombatActor target = attackContext.FirstTarget;
    Transform targetTransform = GetActorSceneTransform(target);
    CharacterSceneComponent characterComponent = GetCharacterSceneComponent(abilityActivationContext.Owner);
    if(ownerSceneTransform == null || characterComponent == null || targetTransform == null) {
      return;
    }
    SpawnAccessory(characterComponent, effect, context, targetTransform);
  }

  /// <summary>
  /// Spawns the accessory.
  /// </summary>
  /// <param name="characterComponent">Character component.</param>
  /// <param name="effect">Effect.</param>
  /// <param name="context">Context.</param>
  /// <param name="targetTransform">Target transform.</param>
  private void SpawnAccessory(CharacterSceneComponent characterComponent, AbilityEffect effect, AbilityEffectContext context, Transform targetTransform) {
    if(characterComponent == null) {
      return;
    }
    characterComponent.SpawnAccessory(effect, context, targetTransform);
  }

  /// <summary>
  /// Ends listening to a unit's events and updating accordingly.
  /// </summary>
  private void EndListeningToUnitEvents() {
    if(unit == null) {
      return;
    }
    Unit.AbilityActivated -= UnitAbilityActivated;
    Unit.AbilityCanceled -= UnitAbilityEnded;
    Unit.AbilityFinished -= UnitAbilityEnded;
    Unit.DidSetCurrentToughness -= UnitDidSetCurrentToughness;
    Unit.Dismissed -= UnitDismissed;
    Unit.DidTakeDamage -= DidTakeDamage;
    Unit.ModifierContextAdded -= UnitModifierContextAdded;
    Unit.ModifierContextRemoved -= UnitModifierContextRemoved;
  }

  /// <summary>
  /// Unit's ability ended event. Animate unit back to idle state.
  /// </summary>
  /// <param name="unit">Unit.</param>
  /// <param name="abilityActivationContext">Ability activation context.</param>
  public void UnitAbilityEnded(Actor unit, AbilityActivationContext abilityActivationContext) {
    if(!IsUnitValid(unit as CombatActor) || abilityActivationContext == null) {
      return;
    }

    // The handler is taken off before the idle reset, so a context that is reused does not carry
    // this listener with it.
    abilityActivationContext.EffectActivated -= UnitEffectActivated;
    CharacterSceneComponent characterComponent = GetCharacterSceneComponent(abilityActivationContext.Owner);
    if(characterComponent == null) {
      return;
    }
    ResetIdleAnimation(characterComponent);
  }

  /// <summary>
  /// Animates the unit to Idle.
  /// </summary>
  /// <param name="characterComponent">Character component.</param>
  private void ResetIdleAnimation(CharacterSceneComponent characterComponent) {
    if(characterComponent == null) {
      return;
    }
    characterComponent.SetIdle();
  }

  /// <summary>
  /// Unit's did set current toughness event. Updates the scene to have the correct number of characters.
  /// </summary>
  /// <param name="unit">Unit.</param>
  public void UnitDidSetCurrentToughness(CombatActor unit) {
    if(!IsUnitValid(unit)) {
      return;
    }

    SetupCharacterTransforms();
  }

  /// <summary>
  /// Determines whether the unit supplied is valid or not.
  /// </summary>
  /// <returns><c>true</c> if is unit valid the specified unit; otherwise, <c>false</c>.</returns>
  /// <param name="unit">Unit.</param>
  private bool IsUnitValid(Actor unit) {
    // Events from other actors on shared handlers are ignored unless they are this component's own
    // unit.
    return unit != null && unit.Equals(Unit);
  }

  /// <summary>
  /// Raises the unit dismissed event.
  /// </summary>
  /// <param name="actor">Actor.</param>
  public void UnitDismissed(Actor actor) {
    if(!IsUnitValid(unit)) {
      return;
    }

    // Modifier views and listeners are removed first, so no further events arrive during the death
    // animation.
    RemoveAllModifierComponents();
    EndListeningToUnitEvents();
    // A dead unit stays until CharacterDeathAnimationFinished destroys it. Any other dismissal
    // destroys it right away.
    if(!PlayDeathAnimationIfNeeded()) {
      Destroy();
    }
  }

  private void RemoveAllModifierComponents() {
    foreach(ModifierSceneComponent modifierComponent in ModifierComponents.Values) {
      if(modifierComponent != null) {
        Destroy(modifierComponent);
      }
    }
    ModifierComponents.Clear();
  }

  /// <summary>
  /// Plays the death animation if needed.
  /// </summary>
  /// <returns><c>true</c>, if death animation was played, <c>false</c> otherwise.</returns>
  private bool PlayDeathAnimationIfNeeded() {
    // Zero toughness or less counts as dead, so a unit dismissed while above zero skips the death
    // animation.
    bool unitIsDead = Unit != null && Unit.CurrentToughness <= 0;
    if(unitIsDead) {
      PlayAnimation(DeathAnimationName);
    }
    return unitIsDead;
  }

  /// <summary>
  /// Handles the parent character death animation finished.
  /// </summary>
  /// <param name="characterComponent">Character component.</param>
  public void CharacterDeathAnimationFinished(CharacterSceneComponent characterComponent) {
    // Only characters of this unit can trigger its destruction.
    if(characterComponent == null || !CharacterComponents.Contains(characterComponent)) {
      return;
    }
    Destroy();
  }

  /// <summary>
  /// Destroy the unit object.
  /// </summary>
  private void Destroy() {
    RemoveFromTransforms();
    GameObject.Destroy(gameObject);
  }

  /// <summary>
  /// Unit's modifier context added event.
  /// Add a modifier view.
  /// </summary>
  /// <param name="actor">Actor.</param>
  /// <param name="modifierContext">Modifier context.</param>
  public void UnitModifierContextAdded(Actor actor, ModifierContext modifierContext) {
    Transform unitSceneTransform;
    if(!IsUnitValid(actor) || modifierContext == null || (unitSceneTransform = GetActorSceneTransform(modifierContext.Target)) == null) {
      return;
    }

    AddModifierComponent(modifierContext, unitSceneTransform);
  }

  public void UnitModifierContextRemoved(Actor actor, ModifierContext modifierContext) {
    if(!IsUnitValid(actor)) {
      return;
    }

    RemoveModifierComponent(modifierContext);
  }

  /// <summary>
  /// Removes this unit from the transforms.
  /// </summary>
  public override void RemoveFromTransforms() {
    base.RemoveFromTransforms();
    foreach(CharacterSceneComponent character in CharacterComponents) {
      character.RemoveAudioSourceFromController();
    }
    if(TransformsForActor != null && Unit != null) {
      TransformsForActor.Remove(Unit);
    }
  }

  /// <summary>
  /// Add to the transforms if its not already there.
  /// </summary>
  public override void AddToTransforms() {
    base.AddToTransforms();
    if(TransformsForActor != null && Unit != null) {
      // The indexer overwrites, so adding the same unit twice keeps a single entry.
      TransformsForActor[Unit] = transform;
    }
    if(Unit == null) {
      return;
    }
    foreach(CharacterSceneComponent character in CharacterComponents) {
      character.AddAudioSourceToController();
    }
  }

  /// <summary>
  /// Gets the target transform.
  /// </summary>
  /// <returns>The target transform.</returns>
  public override Transform GetTargetTransform() {
    // With no characters, the unit's root transform is the aim point.
    if(CharacterComponents == null || CharacterComponents.Count <= 0) {
      return transform;
    }
    foreach(CharacterSceneComponent character in CharacterComponents) {
      if(character != null && character.gameObject != null && character.gameObject.activeInHierarchy) {
        // The first active character in list order is used. Because characters hide from the
        // front, this follows the survivors.
        return character.TargetTransform;
      }
    }
    return transform;
  }

  #endregion
}
