using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Objects;

/// <summary>
/// The Play scene's minimum and the quick match prefab its "Match Controller" clones, as the scene
/// and prefab files would hold them. Build gives the whole world a match needs (the MenuScene
/// singletons, the Play scene, the match prefab set as MatchController.MatchConfig); Play and
/// Quickmatch are its parts, for a scene registered as "Play" and a match chosen from the menu.
/// The match: the player's turret (team 0, blocks Base and Cannon by default) against the CPU's
/// (team 1, Base, Tower and Barracks, played by a CPUTurretInputCoordinator), one TurretBuilder
/// each, a neutral zone whose generator drops Gold collectibles that the Base blocks pick up, gold
/// for kills and a valor reward for the player's team.
/// </summary>
public sealed class MatchScene
{
	public MatchController Controller { get; private set; }
	public GameplayController Gameplay { get; private set; }
	/// <summary>The match prefab; its clone, made when gameplay loads, is Instance.</summary>
	public MatchConfig Config { get; private set; }
	public MatchConfig Instance { get; private set; }
	/// <summary>Set when the turrets are built and gameplay has begun.</summary>
	public bool MatchStarted { get; private set; }
	/// <summary>Set when the match ends: whether the player won.</summary>
	public bool? PlayerWon { get; private set; }

	public Turret PlayerTurret { get { return Instance.GetLocalPlayerTurret (); } }
	public Turret CpuTurret { get { return Instance.GetOpponentPlayerTurret (); } }

	/// <summary>
	/// playerBuilder adds the player's turret builder (default TurretBuilder; InteractiveTurretBuilder
	/// and the like) to the object given, and the scene sets its turret and auto blocks; playerInput
	/// adds an input coordinator (PlayerTurretInputCoordinator, CPUTurretInputCoordinator) to the
	/// object given under the player's TurretInputController, else the player does nothing; extra
	/// builds more objects in the same scene build (HUD, scene view, tutorial).
	/// </summary>
	public static MatchScene Build (Func<GameObject, TurretBuilder> playerBuilder = null, Action<GameObject> playerInput = null,
		List<Block> playerBlocks = null, List<Block> cpuBlocks = null, Action<MatchScene> extra = null)
	{
		MenuScene.RegisterSingletons ();
		var scene = new MatchScene ();
		EngineHost.Build (() =>
		{
			MenuScene.Catalog ();
			scene.Controller = GameObject.Find (MatchController.PrefabName).GetComponent<MatchController> ();
			scene.Controller.MatchConfig = scene.Config = Quickmatch (playerBuilder, playerInput, playerBlocks, cpuBlocks);
			scene.Controller.MatchInstanceCreated += (controller, instance) =>
			{
				scene.Instance = instance;
				instance.MatchIsEnded += (config, won) => scene.PlayerWon = won;
			};
			scene.Gameplay = Play ();
			scene.Gameplay.MatchIsStarted += gameplay => scene.MatchStarted = true;
			if (extra != null)
			{
				extra (scene);
			}
		});
		return scene;
	}

	/// <summary>The Play scene's own objects: the gameplay controller and the abilities' sound config.</summary>
	public static GameplayController Play ()
	{
		var sounds = new GameObject (BattlefieldAbilitiesSoundConfig.SharedPrefabName);
		sounds.AddComponent<BattlefieldAbilitiesSoundConfig> ().Set ("uiConfigContainer", Child (sounds, "Configs").transform);
		var gameplay = new GameObject ("Gameplay Controller");
		return gameplay.AddComponent<GameplayController> ()
			.Set ("abilityActivationCoordinator", gameplay.AddComponent<AbilityActivationCoordinator> ())
			.Set ("matchDurationTimer", gameplay.AddComponent<MatchDurationTimer> ());
	}

	/// <summary>
	/// The quick match prefab. Rewards: 10 gold a unit and 20 a block defeated; a level-up costs
	/// 20 gold; valor 20 for a won team and 10 for a won turret, 5 and 2 when lost, plus 60 a minute.
	/// </summary>
	public static MatchConfig Quickmatch (Func<GameObject, TurretBuilder> playerBuilder = null, Action<GameObject> playerInput = null,
		List<Block> playerBlocks = null, List<Block> cpuBlocks = null)
	{
		var root = new GameObject ("Quickmatch");
		Transform graveyard = Child (root, "Graveyard").transform;
		var teams = new List<Team> ();
		var turrets = new List<Turret> ();
		var gold = Child (root, "Gold").AddComponent<CombatGoldConfig> ().Set ("unitBaseReward", 10).Set ("blockBaseReward", 20)
			.Set ("turretLevelFactorDenominator", 10);
		foreach (string side in new[] { "Player", "CPU" })
		{
			GameObject teamObject = Child (root, side + " Team");
			GameObject turretObject = Child (teamObject, side + " Turret");
			var turret = turretObject.AddComponent<Turret> ()
				.Set ("blockLevelUpCost", turretObject.AddComponent<BlockLevelUpCostConfig> ().Set ("baseCost", 10).Set ("perLevelCost", 10))
				.Set ("localModifiers", new List<Modifier> ()).Set ("traits", new List<Actor.Trait> ()).Set ("abilities", new List<Ability> ());
			Stats (turret, "Total Amount");
			teams.Add (teamObject.AddComponent<Team> ().Set ("turrets", new List<Turret> { turret }).Set ("graveyardContainerTransform", graveyard));
			turrets.Add (turret);
			Child (teamObject, "Gold Generator").AddComponent<CombatGoldGenerator> ().Set ("team", teams[teams.Count - 1]).Set ("config", gold);
		}
		Child (root, "Valor").AddComponent<ValorPointsGenerator> ().Set ("team", teams[0]).Set ("config", Child (root, "Valor Config")
			.AddComponent<ValorPointsConfig> ().Set ("teamWonReward", 20).Set ("teamLostReward", 5).Set ("turretWonReward", 10)
			.Set ("turretLostReward", 2).Set ("rewardPerMinute", 60f));
		var zone = Child (root, "Neutral Zone").AddComponent<NeutralZone> ().Set ("graveyardContainerTransform", graveyard);

		GameObject builders = Child (root, "Builders");
		TurretBuilder player = (playerBuilder ?? (go => go.AddComponent<TurretBuilder> ())) (Child (builders, "Player Builder"));
		player.Set ("turret", turrets[0]).Set ("autoBlockPrefabs", playerBlocks ?? new List<Block> { BaseBlock (), Cannon ("Cannon", 30f, 6f) });
		TurretBuilder cpu = Child (builders, "CPU Builder").AddComponent<TurretBuilder> ().Set ("turret", turrets[1])
			.Set ("autoBlockPrefabs", cpuBlocks ?? new List<Block> { BaseBlock (), Cannon ("Tower", 30f, 3f), Barracks () });
		NeutralZoneBuilder neutral = Child (builders, "Neutral Builder").AddComponent<NeutralZoneBuilder> ().Set ("zone", zone)
			.Set ("actorPrefabs", new List<Actor> { GoldGenerator () });
		var coordinator = builders.AddComponent<BuilderCoordinator> ().Set ("orderedBuilders", new List<Builder> { player, cpu, neutral })
			.Set ("extraBuilders", new List<Builder> ());

		var inputs = new List<InputController> ();
		foreach (Turret turret in turrets)
		{
			var input = Child (root, turret.name + " Input").AddComponent<TurretInputController> ().Set ("turret", turret);
			inputs.Add (input);
		}
		if (playerInput != null)
		{
			playerInput (Child (inputs[0].gameObject, "Player Coordinator"));
		}
		Child (inputs[1].gameObject, "CPU Coordinator").AddComponent<CPUTurretInputCoordinator> ()
			.Set ("manageAbilityActivation", true).Set ("abilityActivationDelay", 0.5f)
			.Set ("manageLevelUp", true).Set ("levelUpDelay", 0.5f).Set ("managePowerUp", true).Set ("powerUpDelay", 0.5f);

		MatchConfig config = root.AddComponent<MatchConfig> ().Set ("teams", teams).Set ("neutralZones", new List<NeutralZone> { zone })
			.Set ("builderCoordinator", coordinator).Set ("opponentPlayerTeamIndex", 1).Set ("inputControllers", inputs)
			.Set ("category", MatchConfig.MatchCategory.Quickmatch).Set ("matchConfigComponents", new List<MatchConfigComponent> ());
		EngineHost.Prefab (root);
		return config;
	}

	#region Actor prefabs

	/// <summary>A base block (toughness 50) whose "Collect" ability picks up a collectible from the neutral zone.</summary>
	public static Block BaseBlock ()
	{
		Block block = NewBlock ("Base", 50f).Set ("isBaseBlock", true);
		AddAbility (block, "Collect", 0.5f, true, go => go.AddComponent<CollectiblePickUpEffect> ().Set ("pickUpRate", 10f).Set ("delay", 0.5f)
			.Set ("traits", new List<AbilityEffect.Trait> { AbilityEffect.Trait.CollectiblePickUp })
			.Set ("targeting", go.AddComponent<GlobalTargetingPolicy> ().Set ("neutralZones", true).Set ("maxNumberOfTargets", 1)
				.Set ("requiredTraits", new List<Actor.Trait> { Actor.Trait.Collectible })));
		return Prefab (block);
	}

	/// <summary>A block whose "Attack" ability fires by itself every second at its auto target.</summary>
	public static Block Cannon (string name, float toughness, float damage)
	{
		Block block = NewBlock (name, toughness);
		AddAbility (block, "Attack", 1f, true, go => Attack (go, damage));
		return Prefab (block);
	}

	/// <summary>A block (toughness 20) whose "Summon" ability, used by hand, makes a Soldier.</summary>
	public static Block Barracks ()
	{
		Block block = NewBlock ("Barracks", 20f);
		Unit soldier = Prefab (NewActor<Unit> ("Soldier", Actor.Trait.Unit, 10f));
		AddAbility (soldier, "Attack", 1f, true, go => Attack (go, 4f));
		AddAbility (block, "Summon", 1f, false, go => go.AddComponent<UnitCreationEffect> ().Set ("unitPrefab", soldier)
			.Set ("traits", new List<AbilityEffect.Trait> { AbilityEffect.Trait.Creation }));
		return Prefab (block);
	}

	/// <summary>A neutral actor whose "Generate" ability drops a Gold collectible (toughness 3, 10 gold a point) every 2 s.</summary>
	public static CollectibleGenerator GoldGenerator ()
	{
		var gold = Prefab (NewActor<GoldCollectible> ("Gold", Actor.Trait.Collectible, 3f).Set ("goldPerSecond", 10));
		var generator = new GameObject ("Gold Generator").AddComponent<CollectibleGenerator> ()
			.Set ("traits", new List<Actor.Trait> ()).Set ("abilities", new List<Ability> ())
			.Set ("collectibleTable", new List<CollectibleTableEntry> { new CollectibleTableEntry ().Set ("collectiblePrefab", gold).Set ("weight", 1) });
		AddAbility (generator, "Generate", 2f, true, go => go.AddComponent<CollectibleGenerationEffect> ().Set ("traits", new List<AbilityEffect.Trait> ()));
		return Prefab (generator);
	}

	/// <summary>
	/// A power-up collectible: its ability gives each block of the turret that uses it 1 Attack a
	/// point picked up, for 2 s; uses stack.
	/// </summary>
	public static ActivatedCollectible Rage ()
	{
		ActivatedCollectible rage = NewActor<ActivatedCollectible> ("Rage", Actor.Trait.Collectible, 3f);
		GameObject go = Child (rage.gameObject, "Rage Ability");
		var buff = go.AddComponent<TimedCombatStatsModifier> ().Set ("duration", 2f)
			.Set ("config", new CombatStatModifierConfig ().Set ("statName", "Attack").Set ("amount", 1f).Set ("stackingEnabled", true));
		rage.CollectibleAbility = go.AddComponent<Ability> ().Set ("effects", new List<AbilityEffect> { go.AddComponent<ModifierEffect> ()
			.Set ("modifier", buff).Set ("traits", new List<AbilityEffect.Trait> ())
			.Set ("targeting", go.AddComponent<GlobalTargetingPolicy> ().Set ("alliedTeam", true).Set ("requiredTraits", new List<Actor.Trait> { Actor.Trait.Block })) });
		return Prefab (rage);
	}

	/// <summary>
	/// A block, not yet a prefab, with toughness, the Block trait, an "Attack" stat (0) and two
	/// levels: level 1 adds 2 Attack and 10 toughness.
	/// </summary>
	public static Block NewBlock (string name, float toughness)
	{
		return Levels (NewActor<Block> (name, Actor.Trait.Block, toughness), 2f, 10f);
	}

	/// <summary>Gives an actor two levels: level 0 adds nothing, level 1 adds the Attack and toughness given.</summary>
	public static T Levels<T> (T actor, float attack, float toughness) where T : Actor
	{
		GameObject levels = Child (actor.gameObject, "Levels");
		Child (levels, "Level 0").AddComponent<ActorLevelConfig> ();
		GameObject level1 = Child (levels, "Level 1");
		level1.AddComponent<ActorLevelConfig> ().Set ("bonusContainer", level1);
		Child (level1, "Attack").AddComponent<ActorLevelStatBonus> ().Set ("bonus", attack);
		Child (level1, "Toughness").AddComponent<ActorLevelToughnessBonus> ().Set ("bonus", toughness);
		return actor.Set ("levelConfigsContainer", levels);
	}

	private static T NewActor<T> (string name, Actor.Trait trait, float toughness) where T : CombatActor
	{
		T actor = new GameObject (name).AddComponent<T> ().Set ("toughness", toughness)
			.Set ("traits", new List<Actor.Trait> { trait }).Set ("abilities", new List<Ability> ());
		Stats (actor, "Attack");
		return actor;
	}

	/// <summary>A "Stats" container with one stat at 0 for each name.</summary>
	private static void Stats (Actor actor, params string[] names)
	{
		GameObject stats = Child (actor.gameObject, "Stats");
		foreach (string name in names)
		{
			Child (stats, name).AddComponent<CombatStat> ().Amount = new FloatLinearAttribute (0f);
		}
		actor.Set ("statsContainer", stats);
	}

	/// <summary>
	/// An ability on its own child, with an effect made by each function given: its cooldown starts
	/// with gameplay and again on completion; an automatic one activates itself when the cooldown
	/// expires, else it waits for input.
	/// </summary>
	public static Ability AddAbility (Actor actor, string name, float cooldown, bool automatic, params Func<GameObject, AbilityEffect>[] effects)
	{
		GameObject go = Child (actor.gameObject, name);
		Ability ability = go.AddComponent<Ability> ().Set ("cooldown", cooldown).Set ("effects", effects.Select (effect => effect (go)).ToList ())
			.Set ("beginGameplayHandler", go.AddComponent<AbilityCooldownOnBeginHandler> ())
			.Set ("completionHandler", go.AddComponent<AbilityRepetitionHandler> ());
		if (automatic)
		{
			ability.Set ("cooldownExpirationHandler", go.AddComponent<AbilityAutoActivationHandler> ().Set ("modifier", go.AddComponent<AbilityActivationModifier> ()));
		}
		actor.Abilities.Add (ability);
		return ability;
	}

	/// <summary>Damage to the auto target: the amount plus the owner's "Attack" stat.</summary>
	public static AbilityEffect Attack (GameObject go, float damage)
	{
		var attackStat = go.AddComponent<PercentageCombatStat> ().Set ("statName", "Attack");
		attackStat.Amount = new FloatLinearAttribute (1f);
		return go.AddComponent<UnitAttackEffect> ().Set ("traits", new List<AbilityEffect.Trait> { AbilityEffect.Trait.Attack })
			.Set ("targeting", go.AddComponent<AutoTargetingPolicy> ())
			.Set ("baseDamage", go.AddComponent<CombatDamage> ().Set ("amount", damage).Set ("ownerBasedStats", new List<CombatStat> { attackStat }));
	}

	#endregion

	public static T Prefab<T> (T component) where T : Component
	{
		EngineHost.Prefab (component.gameObject);
		return component;
	}
}
