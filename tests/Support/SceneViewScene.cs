using System.Collections.Generic;
using UnityEngine;
using static Objects;

/// <summary>
/// The Play scene's 3D view of the MatchScene match, as the scene and its prefabs would hold it: the
/// "Battlefield Blocks / Units / Collectibles / Modifiers Scene Config" singletons with a view prefab
/// for each MatchScene actor (Base, Cannon, Tower, Barracks, Soldier, Gold and the automatic
/// abilities' "Attack" modifier), and the scene root (the player's turret component at x -10, the
/// CPU's at x 10, blocks stacked 2 apart, each looking at the other; a neutral zone component; a
/// camera and a background) driven by a BattlefieldSceneController. Art that is absent (meshes,
/// materials) is a blank placeholder object. Build it in MatchScene.Build's extra.
/// </summary>
public static class SceneViewScene
{
	/// <summary>The clip of the Soldier's "Spawn" sound, held by the audio clip wrapper.</summary>
	public const string SpawnClip = "Soldier Spawn";

	public static BattlefieldSceneController Build (MatchScene match)
	{
		Configs ();
		Child (AudioClipWrapper.MainWrapper, SpawnClip).AddComponent<AudioClipContainer> ()
			.Set ("audioClips", new List<AudioClip> { new AudioClip { name = SpawnClip } });
		var rootObject = new GameObject ("Battlefield Scene Root");
		var turrets = new List<TurretSceneComponent> ();
		foreach (float x in new[] { -10f, 10f })
		{
			GameObject turret = Child (rootObject, "Turret " + turrets.Count);
			turret.transform.position = new Vector3 (x, 0f, 0f);
			turrets.Add (turret.AddComponent<TurretSceneComponent> ().Set ("blockHeight", 2f));
		}
		turrets[0].Set ("unitLookAtTransform", turrets[1].transform);
		turrets[1].Set ("unitLookAtTransform", turrets[0].transform);
		var zone = Child (rootObject, "Neutral Zone").AddComponent<NeutralZoneSceneComponent> ();
		var camera = Child (rootObject, "Camera").AddComponent<Camera> ();
		var root = rootObject.AddComponent<BattlefieldSceneRoot> ().Set ("turretComponents", turrets)
			.Set ("neutralZoneComponents", new List<NeutralZoneSceneComponent> { zone }).Set ("cameras", new List<Camera> { camera })
			.Set ("backgroundGameObjectsPrefabs", new List<GameObject> { EngineHost.Prefab (new GameObject ("Background")) })
			.Set ("environmentRoot", Child (rootObject, "Environment"));
		rootObject.AddComponent<BattlefieldSceneCameraController> ().Set ("sceneRoot", root).Set ("horizontalFov", 60f);
		rootObject.AddComponent<BattlefieldSceneBackgroundController> ().Set ("sceneRoot", root);
		return rootObject.AddComponent<BattlefieldSceneController> ().Set ("root", root).Set ("gameplayController", match.Gameplay)
			.Set ("teamColors", new List<Color> { Color.green, Color.red });
	}

	/// <summary>MatchScene's CPU blocks, whose Soldiers walk to their target: the attack moves them (trait Moving) over 1 s.</summary>
	public static List<Block> WalkingSoldierCpuBlocks ()
	{
		Block barracks = MatchScene.Barracks ();
		AbilityEffect attack = ((UnitCreationEffect)barracks.Abilities[0].Effects[0]).UnitPrefab.Abilities[0].Effects[0];
		attack.Traits.Add (AbilityEffect.Trait.Moving);
		attack.Set ("delay", 1f);
		return new List<Block> { MatchScene.BaseBlock (), MatchScene.Cannon ("Tower", 30f, 3f), barracks };
	}

	private static void Configs ()
	{
		GameObject blocks = Config<BattlefieldBlocksSceneConfig> (BattlefieldBlocksSceneConfig.SharedPrefabName);
		foreach (string name in new[] { "Base", "Cannon", "Tower", "Barracks" })
		{
			Child (blocks, name).AddComponent<BlockSceneConfig> ().Set ("element", Element<Block> (name)).Set ("elementComponent", BlockView (name));
		}
		Child (Config<BattlefieldUnitsSceneConfig> (BattlefieldUnitsSceneConfig.SharedPrefabName), "Soldier").AddComponent<UnitSceneConfig> ()
			.Set ("element", Element<Unit> ("Soldier")).Set ("elementComponent", SoldierView ());
		var gold = EngineHost.Prefab (new GameObject ("Gold View")).AddComponent<CollectibleSceneComponent> ();
		Child (Config<BattlefieldCollectibleSceneConfig> (BattlefieldCollectibleSceneConfig.SharedPrefabName), "Gold").AddComponent<CollectibleSceneConfig> ()
			.Set ("element", Element<GoldCollectible> ("Gold")).Set ("elementComponent", gold);
		GameObject modifier = EngineHost.Prefab (new GameObject ("Attack Modifier View"));
		modifier.AddComponent<TransformHierarchyFacade> ().Set ("targets", new List<ComponentDelegate> ());
		Child (Config<BattlefieldModifiersSceneConfig> (BattlefieldModifiersSceneConfig.SharedPrefabName), "Attack").AddComponent<ModifierSceneConfig> ()
			.Set ("element", Element<AbilityActivationModifier> ("Attack")).Set ("elementComponent", modifier.AddComponent<ModifierSceneComponent> ());
	}

	/// <summary>A config singleton; its configs go on the children of its "Configs" child, which is returned.</summary>
	private static GameObject Config<T> (string name) where T : MonoBehaviour
	{
		var singleton = new GameObject (name);
		GameObject configs = Child (singleton, "Configs");
		singleton.AddComponent<T> ().Set ("uiConfigContainer", configs.transform);
		return configs;
	}

	/// <summary>The actor a config is for: only its name is matched.</summary>
	private static T Element<T> (string name) where T : MonoBehaviour
	{
		return EngineHost.Prefab (new GameObject (name)).AddComponent<T> ();
	}

	/// <summary>A block piece with two damage stages, whole above half toughness and broken below, each a placeholder mesh and material.</summary>
	private static BlockSceneComponent BlockView (string name)
	{
		var view = new GameObject (name + " View");
		view.AddComponent<MovementController> ().Set ("movementDelay", new FloatLinearAttribute (0f)).Set ("movementDuration", new FloatLinearAttribute (0.5f))
			.Set ("toTransform", Child (view, "Slot").transform);
		GameObject mesh = Child (view, "Mesh");
		mesh.AddComponent<MeshFilter> ();
		var appearance = Child (view, "Appearance").AddComponent<BlockSceneAppearanceConfig> ();
		GameObject stages = Child (appearance.gameObject, "Stages");
		Child (stages, "Whole").AddComponent<BlockSceneDestructionConfig> ().Set ("relativeToughness", 0.5f).Set ("meshIndex", 0).Set ("material", new Material ());
		Child (stages, "Broken").AddComponent<BlockSceneDestructionConfig> ().Set ("relativeToughness", 0f).Set ("meshIndex", 1).Set ("material", new Material ());
		appearance.Set ("destructionConfigsContainer", stages);
		BlockSceneComponent block = view.AddComponent<BlockSceneComponent> ()
			.Set ("meshRenderer", mesh.AddComponent<MeshRenderer> ()).Set ("appearanceConfigs", new List<BlockSceneAppearanceConfig> { appearance })
			.Set ("destructionMeshes", new List<Mesh> { new Mesh (), new Mesh () });
		EngineHost.Prefab (view);
		return block;
	}

	/// <summary>
	/// A soldier of one character, whose animator has an "Attack" trigger for attacks and a "Death"
	/// one; it is created with a placeholder effect and its "Spawn" sound.
	/// </summary>
	private static UnitSceneComponent SoldierView ()
	{
		var view = new GameObject ("Soldier View");
		GameObject character = Child (view, "Character");
		character.AddComponent<Animator> ();
		var movement = character.AddComponent<MovementController> ().Set ("movementDelay", new FloatLinearAttribute (0f))
			.Set ("movementDuration", new FloatLinearAttribute (1f));
		var characterComponent = character.AddComponent<CharacterSceneComponent> ().Set ("movementController", movement)
			.Set ("audioSource", character.AddComponent<AudioSource> ());
		var sounds = Child<ActorSceneSounds> (view, "Sounds").Set ("soundConfigs", new List<SoundEffectConfig> {
			new SoundEffectConfig ().Set ("soundToPlay", UnitSceneComponent.SpawnSoundEffectName).Set ("clipName", SpawnClip) });
		var animations = new List<CharacterSceneAnimation> {
			Child (view, "Attack").AddComponent<CharacterSceneAnimation> ().Set ("traits", new List<AbilityEffect.Trait> { AbilityEffect.Trait.Attack })
				.Set ("animatorTriggerName", "Attack"),
			Child (view, UnitSceneComponent.DeathAnimationName).AddComponent<CharacterSceneAnimation> ().Set ("traits", new List<AbilityEffect.Trait> ())
				.Set ("animatorTriggerName", "Death")
		};
		UnitSceneComponent unit = view.AddComponent<UnitSceneComponent> ().Set ("characterComponents", new List<CharacterSceneComponent> { characterComponent })
			.Set ("characterAnimations", animations).Set ("characterSounds", sounds)
			.Set ("creationEffectPrefab", EngineHost.Prefab (new GameObject ("Creation Effect")));
		EngineHost.Prefab (view);
		return unit;
	}
}
