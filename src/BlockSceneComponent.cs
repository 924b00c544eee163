/*
 * Presents one Block in the scene. It follows the block's events, swaps meshes and materials as
 * toughness falls, spawns a unit child for each actor on the block, and plays effects and sounds
 * for creation, levelling, damage and destruction. Assigning Block drives everything: it detaches
 * from the old block, sets up the scene for the new one, then subscribes to the new block's
 * events. Appearance comes from CurrentAppearanceConfig, which also supplies the destruction
 * configs; these are cached until the block or the appearance changes.
 */
using UnityEngine;
using System.Collections.Generic;

// Handles setting the target transform, listening to block
// events, and configuring the block scene.
[RequireComponent(typeof(MovementController))]
public class BlockSceneComponent : ActorSceneComponent {
  public const string LevelableSoundEffectName = "Levelable";
  public const string LevelUpSoundEffectName = "Level Up";
  public const string DamagedSoundEffectName = "Damaged";
  public const string DestroyedSoundEffectName = "Destroyed";

  private Block block;
  public event System.Action<BlockSceneComponent> BlockSpawned;
  public event System.Action<BlockSceneComponent> BlockDestroyed;
  public event System.Action<BlockSceneComponent> BlockGameplayStarted;

  /// <summary>
  /// The order matters. The old block's transform entry and handlers are removed while the field
  /// still refers to it, and subscription to the new block comes only after the scene is set up.
  /// Assigning null makes SetupScene raise BlockDestroyed and leaves no subscriptions.
  /// </summary>
  public Block Block {
    get { return block; }
    set {
      RemoveFromTransforms();
      EndListeningToBlockEvents();
      block = value;
      StartCreationEffect();
      SetupScene();
      AddToTransforms();
      BeginListeningToBlockEvents();
    }
  }

  public TurretSceneComponent TurretComponent {
    get;
    set;
  }

  [SerializeField]
  private Transform targetTransform;

  public override Transform GetTargetTransform() {
    return targetTransform != null ? targetTransform : this.transform;
  }

  private MovementController movementController;
  /// <summary>
  /// Cached on first read from the MovementController that RequireComponent places on this object.
  /// </summary>
  public MovementController MovementController {
    get {
      if (movementController == null) {
        movementController = GetComponent<MovementController>();
      }
      return movementController;
    }
  }

  [SerializeField]
  private MeshRenderer meshRenderer;

  public MeshRenderer MeshRenderer {
    get {
      return meshRenderer;
    }
  }

  [SerializeField]
  private AudioSource audioSource;

  public AudioSource AudioSource {
    get {
      return audioSource;
    }
  }

  [SerializeField]
  private GameObject blockCreationEffectPrefab;

  public GameObject BlockCreationEffectPrefab {
    get {
      return blockCreationEffectPrefab;
    }
  }

  // Appearance configuration.
  private BlockSceneAppearanceConfig appearanceOverride;
  public BlockSceneAppearanceConfig AppearanceOverride {
    get {
      return appearanceOverride;
    }
    // Clearing the cache makes DestructionConfigs reload from the new config's container.
    // SetupScene then reapplies destruction and revisits the block's actors, and each
    // PresentationUnitSceneComponent child is restyled.
    set {
      appearanceOverride = value;
      destructionConfigs = null;
      SetupScene();

      ChildComponentList<PresentationUnitSceneComponent> childUnits =
        new ChildComponentList<PresentationUnitSceneComponent>(gameObject, false);

      foreach (PresentationUnitSceneComponent unitComponent in childUnits) {
        CurrentAppearanceConfig.Apply(unitComponent);
      }
    }
  }

  [SerializeField]
  private List<BlockSceneAppearanceConfig> appearanceConfigs;

  public List<BlockSceneAppearanceConfig> AppearanceConfigs {
    get {
      return appearanceConfigs;
    }
  }

  /// <summary>
  /// An override wins. Otherwise the turret's Index picks the entry. A missing block, turret
  /// component or turret, or an index at or beyond Count, falls back to entry 0. With three
  /// configs, index 1 gives AppearanceConfigs[1] and index 5 gives AppearanceConfigs[0], so the
  /// list needs at least one entry.
  /// </summary>
  public BlockSceneAppearanceConfig CurrentAppearanceConfig {
    get {
      if (AppearanceOverride != null) {
        return AppearanceOverride;
      }

      Turret turret;
      int configIndex;

      if (Block == null || TurretComponent == null || (turret = TurretComponent.Turret) == null || (configIndex = turret.Index) >= AppearanceConfigs.Count) {
        return AppearanceConfigs[0];
      }

      return AppearanceConfigs[configIndex];
    }
  }

  public GameObject DestructionConfigsContainer {
    get {
      return CurrentAppearanceConfig.DestructionConfigsContainer;
    }
  }

  private ChildComponentList<BlockSceneDestructionConfig> destructionConfigs;
  /// <summary>
  /// Loaded lazily. RemoveFromTransforms and the AppearanceOverride setter reset it to null so the
  /// next read follows the current config.
  /// </summary>
  public ChildComponentList<BlockSceneDestructionConfig> DestructionConfigs {
    get {
      return destructionConfigs ?? (destructionConfigs = LoadDestructionConfigs());
    }
  }

  private ChildComponentList<BlockSceneDestructionConfig> LoadDestructionConfigs() {
    return new ChildComponentList<BlockSceneDestructionConfig>(DestructionConfigsContainer, false);
  }

  /// <summary>
  /// The last applied stage, kept so that SetupDestruction can detect a move to a lower-toughness
  /// stage.
  /// </summary>
  private BlockSceneDestructionConfig currentDestruction;

  [SerializeField]
  private List<Mesh> destructionMeshes;

  public List<Mesh> DestructionMeshes {
    get {
      return destructionMeshes;
    }
  }

  [SerializeField]
  private GameObject blockLevelableEffectPrefab;

  public GameObject BlockLevelableEffectPrefab {
    get {
      return blockLevelableEffectPrefab;
    }
  }

  [SerializeField]
  private GameObject blockLeveledUpEffectPrefab;

  public GameObject BlockLeveledUpEffectPrefab {
    get {
      return blockLeveledUpEffectPrefab;
    }
  }

  [SerializeField]
  private GameObject blockDestroyEffectPrefab;

  public GameObject BlockDestroyEffectPrefab {
    get {
      return blockDestroyEffectPrefab;
    }
  }

  [SerializeField]
  private ActorSceneSounds blockSounds;

  public ActorSceneSounds BlockSounds {
    get {
      return blockSounds;
    }
  }

  public void OnDestroy() {
    RemoveAudioSourceFromController();
  }

  /// <summary>
  /// Actors already on the block are visited here as if newly added, because the ActorAdded
  /// subscription made afterwards only catches later additions.
  /// </summary>
  private void SetupScene() {
    if (Block == null) {
      EventUtilities.Notify(BlockDestroyed, this);
      return;
    } else {
      EventUtilities.Notify(BlockSpawned, this);
      SetupDestruction();

      foreach (CombatActor actor in Block.Actors) {
        BlockActorAdded(block, actor);
      }
    }
  }

  private void StartCreationEffect() {
    if (block == null || BlockCreationEffectPrefab == null) {
      return;
    }

    // Parented to the block so the effect moves and is destroyed with it.
    GameObject effectObject = Instantiate(BlockCreationEffectPrefab, this.transform.position, Quaternion.identity) as GameObject;
    effectObject.name = BlockCreationEffectPrefab.name;
    effectObject.transform.parent = this.transform;
  }

  private void SetupDestruction() {
    BlockSceneDestructionConfig config = GetCurrentDestructionConfig();
    if (config == null) {
      return;
    }

    // Only a change to a stage with a lower RelativeToughness plays the damaged sound, so the
    // first setup and any rise in toughness stay silent.
    if (currentDestruction != null && currentDestruction != config && currentDestruction.RelativeToughness > config.RelativeToughness) {
      PlaySoundEffect(DamagedSoundEffectName);
    }

    currentDestruction = config;
    config.Apply(this);
  }

  /// <summary>
  /// Returns the first config, in child order, whose RelativeToughness is below the block's current
  /// toughness fraction, so the children should be ordered from highest threshold to lowest. With
  /// thresholds 0.66, 0.33 and 0, a fraction of 0.5 selects 0.33 and full toughness (1.0) selects
  /// 0.66. At 0 no threshold is lower, so entry 0 is returned.
  /// </summary>
  private BlockSceneDestructionConfig GetCurrentDestructionConfig() {
    if (Block == null || DestructionConfigs == null || DestructionConfigs.Count <= 0) {
      return null;
    }

    float currentRelativeToughness = Block.CurrentToughness / Block.Toughness;
    foreach (BlockSceneDestructionConfig config in DestructionConfigs) {
      if (config.RelativeToughness < currentRelativeToughness) {
        return config;
      }
    }

    return DestructionConfigs[0];
  }

  /// <summary>
  /// Each handler added here has a matching removal in EndListeningToBlockEvents. The two lists
  /// must stay in step, or a replaced block keeps calling into this component.
  /// </summary>
  private void BeginListeningToBlockEvents() {
    if (Block == null) {
      return;
    }

    Block.ActorAdded += BlockActorAdded;
    Block.PutOutOfCombat += BlockPutOutOfCombat;
    Block.DidTakeDamage += DidTakeDamage;
    Block.ModifierContextAdded += BlockModifierContextAdded;
    Block.ModifierContextRemoved += BlockModifierContextRemoved;
    Block.DidSetCurrentToughness += BlockDidSetCurrentToughness;
    Block.BlockIsLevelable += BlockIsNowLevelable;
    Block.BlockLevelWasUpdated += BlockLeveledUp;
    Block.GameplayBegan += BlockGameplayBegan;
    Block.BlockAddedToTurret += BloackWasAddedToTurret;
  }

  private void BloackWasAddedToTurret(Block block) {
    if (!IsBlockValid(block)) {
      return;
    }

    StartCreationEffect();
  }

  private void BlockGameplayBegan(Actor block) {
    if (!IsBlockValid(block)) {
      return;
    }

    EventUtilities.Notify(BlockGameplayStarted, this);
  }

  private void PlaySoundEffect(string soundEffect) {
    // Returns quietly when no sound configs exist or none names this effect. Otherwise the clip is
    // looked up by name and played as a one-shot.
    if (string.IsNullOrEmpty(soundEffect) || BlockSounds == null || BlockSounds.SoundConfigs.Count == 0) {
      return;
    }

    string clipName = GetSoundEffectClipName(soundEffect);
    if (clipName == null) {
      return;
    }

    MusicController.SharedController.PlayOneShotSFX(AudioClipWrapper.MainWrapper.GetAudioClip(clipName, false));
  }

  private string GetSoundEffectClipName(string soundEffect) {
    // The first config whose SoundToPlay matches wins; any later duplicates are ignored.
    foreach (SoundEffectConfig config in BlockSounds.SoundConfigs) {
      if (config.SoundToPlay.Equals(soundEffect)) {
        return config.ClipName;
      }
    }

    return null;
  }

  private void BlockIsNowLevelable(Block block) {
    // When the effect prefab is unassigned, even the sound is skipped.
    if (block == null || BlockLevelableEffectPrefab == null) {
      return;
    }

    PlaySoundEffect(LevelableSoundEffectName);

    GameObject effectObject = Instantiate(BlockLevelableEffectPrefab, this.transform.position, Quaternion.identity) as GameObject;
    effectObject.name = BlockLevelableEffectPrefab.name;
    effectObject.transform.parent = this.transform;
  }

  private void BlockLeveledUp(Block block) {
    if (block == null || BlockLeveledUpEffectPrefab == null) {
      return;
    }

    PlaySoundEffect(LevelUpSoundEffectName);

    GameObject effectObject = Instantiate(BlockLeveledUpEffectPrefab, this.transform.position, Quaternion.identity) as GameObject;
    effectObject.name = BlockLeveledUpEffectPrefab.name;
    effectObject.transform.parent = this.transform;
  }

  // BlockSceneComponent is an ActorVisitor - whenever an Actor is added to
  // the Block, we accept it as part of the visitation.
  public void BlockActorAdded(ICombatZone block, Actor actor) {
    if (!IsBlockValid(block)) {
      return;
    }

    actor.Accept(this);
  }

  public void BlockPutOutOfCombat(CombatActor block, CombatActor instigator) {
    if (!IsBlockValid(block)) {
      return;
    }

    // Sound and effect come first, then the turret drops this component, and finally the whole
    // GameObject is destroyed.
    PlaySoundEffect(DestroyedSoundEffectName);
    InstantiateDestroyEffect();
    TurretComponent.RemoveBlockComponent(this);
    Destroy(this.gameObject);
  }

  private void InstantiateDestroyEffect() {
    if (BlockDestroyEffectPrefab == null) {
      return;
    }

    // Left unparented, so the effect outlives the block object destroyed right after.
    GameObject effectObject = Instantiate(BlockDestroyEffectPrefab, this.transform.position, Quaternion.identity) as GameObject;
    effectObject.name = BlockDestroyEffectPrefab.name;
  }

  /// <summary>
  /// Filters events to the block currently shown; null or any other sender is ignored.
  /// </summary>
  private bool IsBlockValid(object block) {
    return block != null && block.Equals(this.Block);
  }

  public void BlockModifierContextAdded(Actor actor, ModifierContext modifierContext) {
    if (!IsBlockValid(block)) {
      return;
    }

    base.AddModifierComponent(modifierContext, GetTargetTransform());
  }

  public void BlockModifierContextRemoved(Actor actor, ModifierContext modifierContext) {
    if (!IsBlockValid(block)) {
      return;
    }

    base.RemoveModifierComponent(modifierContext);
  }

  public void BlockDidSetCurrentToughness(CombatActor actor) {
    if (!IsBlockValid(actor)) {
      return;
    }

    SetupDestruction();
  }

  private void EndListeningToBlockEvents() {
    if (Block == null) {
      return;
    }

    this.Block.ActorAdded -= BlockActorAdded;
    this.Block.PutOutOfCombat -= BlockPutOutOfCombat;
    Block.DidTakeDamage -= DidTakeDamage;
    Block.ModifierContextAdded -= BlockModifierContextAdded;
    Block.ModifierContextRemoved -= BlockModifierContextRemoved;
    Block.DidSetCurrentToughness -= BlockDidSetCurrentToughness;
    Block.BlockIsLevelable -= BlockIsNowLevelable;
    Block.BlockLevelWasUpdated -= BlockLeveledUp;
    Block.GameplayBegan -= BlockGameplayBegan;
    Block.BlockAddedToTurret -= BloackWasAddedToTurret;
  }

  /// <summary>
  /// Called by the Block setter before the field changes, so the old block's key is the one removed
  /// from the shared actor-to-transform map.
  /// </summary>
  public override void RemoveFromTransforms() {
    base.RemoveFromTransforms();
    RemoveAudioSourceFromController();
    destructionConfigs = null;

    if (TransformsForActor != null && Block != null) {
      TransformsForActor.Remove(Block);
    }
  }

  private void RemoveAudioSourceFromController() {
    // Checks that the shared controller exists, so OnDestroy can call this at any time.
    if (AudioSource == null || !MusicController.IsSharedControllerCreated) {
      return;
    }

    MusicController.SharedController.RemoveAudioSource(AudioSource);
  }

  public override void AddToTransforms() {
    base.AddToTransforms();
    AddAudioSourceToController();

    // The indexer overwrites any earlier entry for the same block, so re-adding is harmless.
    if (TransformsForActor != null && Block != null) {
      TransformsForActor[Block] = this.transform;
    }
  }

  private void AddAudioSourceToController() {
    if (AudioSource == null) {
      return;
    }

    MusicController.SharedController.AddAudioSource(AudioSource);
  }

  // BlockSceneComponent is an ActorVisitor - now that the block has been visited
  // by the actor, we instantiate a unit as a child of this gameobject.
  public override void Visit(Unit unit) {
    if (unit == null) {
      return;
    }

    BattlefieldUnitsSceneConfig unitsConfig =
      BattlefieldUnitsSceneConfig.SharedConfig;

    // When the unit or its scene config is missing, no child is created.
    UnitSceneConfig unitConfig = unitsConfig.GetConfig(unit);
    if (unitConfig == null) {
      return;
    }

    GameObject unitObject =
      UnityEngine.Object.Instantiate<GameObject>(unitConfig.ElementComponent.gameObject);

    if (unitObject == null) {
      return;
    }

    // Renamed to the prefab's name, dropping the "(Clone)" suffix that Unity's Instantiate adds.
    unitObject.name = unitConfig.ElementComponent.name;
    unitObject.transform.parent = this.transform;

    SetupUnitComponent(unitObject.GetComponent<UnitSceneComponent>(), unit);
  }

  private void SetupUnitComponent(UnitSceneComponent unitComponent, Unit unit) {
    if (unitComponent == null) {
      return;
    }

    // Zeroing the local pose seats the unit at the block's origin with the block's orientation.
    Transform unitTransform = unitComponent.transform;
    unitTransform.localPosition = Vector3.zero;
    unitTransform.localRotation = Quaternion.identity;
    // TurretComponent must be assigned before any unit is visited.
    unitComponent.LookAtTransform = TurretComponent.UnitLookAtTransform;
    unitComponent.TransformsForActor = TransformsForActor;
    unitComponent.PositiveColor = PositiveColor;
    unitComponent.NegativeColor = NegativeColor;
    // The unit is assigned last, after the look target, transforms and colours are in place; its
    // setter lays out the characters and plays the creation effect, and the appearance config is
    // then applied to its renderers.
    unitComponent.Unit = unit;
    CurrentAppearanceConfig.Apply(unitComponent);
  }
}
