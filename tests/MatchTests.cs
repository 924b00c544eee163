/*
 * Plays quick matches between the player's turret and the CPU's through MatchScene and EngineHost,
 * checking the outcome, rewards, saved account counts, level-up costs, power-ups, abilities,
 * defence and unit levels. Each test starts with World.Reset, builds a scene, then advances frames
 * with RunFrames or RunUntil, and asserts RunUntil's bool result so that a wait which runs out
 * fails the test. The Started helper waits for MatchStarted before it returns, so tests that touch
 * blocks, gold or input controllers do so on a running match. Each test ends by requiring
 * EngineHost.Exceptions to be empty, so anything collected there during the frames fails it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
	[Fact]
	public void AMatchAgainstTheCpuPlaysToAResultAndTheRewardIsSaved ()
	{
		World.Reset ();
		MatchScene scene = MatchScene.Build ();

		// RunUntil gives up after its limit of 1000; the two extra frames give the end of the
		// match time to run before the reward and the saved account are checked.
		Assert.True (EngineHost.RunUntil (() => scene.PlayerWon.HasValue, 1000));
		EngineHost.RunFrames (2);

		// The idle player's Cannon outguns the Tower; the CPU wins only by summoning Soldiers.
		Assert.False (scene.PlayerWon.Value);
		Assert.True (scene.PlayerTurret.HasOnlyBaseBlocks);
		// At least one CPU block must have reached level 1 while the match ran.
		Assert.Contains (scene.CpuTurret.SortedBlocks, block => block.Level == 1);
		// Lost team 5, lost turret 2, and 60 a minute.
		int reward = 5 + 2 + Mathf.FloorToInt (scene.Gameplay.MatchDurationTimer.TimeElapsed);
		// The reward counts whole elapsed seconds, so a match lasting 12.7 s pays 5 + 2 + 12 = 19.
		Assert.Equal (reward, scene.PlayerTurret.Reward);
		// The account is read back through MenuScene rather than from memory, so these checks
		// prove the reward and the match counts were saved: one completed quickmatch, none won.
		PlayerAccount saved = MenuScene.SavedAccount ();
		Assert.Equal (reward, saved.Archive.ValorPoints);
		Assert.Equal (1, saved.CompletedMatches[MatchConfig.MatchCategory.Quickmatch]);
		Assert.Equal (0, saved.WonMatches[MatchConfig.MatchCategory.Quickmatch]);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void DefeatedBlocksLeaveTheFrontLineAndTheLastOneWinsTheMatch ()
	{
		World.Reset ();
		MatchScene scene = Started ();
		Block cannon = scene.PlayerTurret.GetBlock ("Cannon");
		Block tower = scene.CpuTurret.GetBlock ("Tower");
		Block barracks = scene.CpuTurret.GetBlock ("Barracks");
		Assert.Same (tower, cannon.AutoTarget);

		// 100 damage leaves the Tower's toughness at exactly 0 rather than below it, and takes it
		// out of combat, so the Cannon's auto target moves on at once with no frame run.
		cannon.DealDamage (tower, new FloatLinearAttribute (100f), null);
		Assert.Equal (0f, tower.CurrentToughness);
		Assert.False (tower.IsInCombat);
		Assert.Same (barracks, cannon.AutoTarget);
		// A Soldier on the Barracks stands in front of it.
		Assert.True (EngineHost.RunUntil (() => barracks.Actors.Count > 0, 50));
		// Once the Barracks has an actor, that actor is targeted ahead of the Barracks itself.
		Assert.Same (barracks.Actors[0], cannon.AutoTarget);

		// Killing the last CPU block decides the match at once, with no frames run: PlayerWon is
		// already true and the shared account already counts the win.
		cannon.Kill (barracks);
		Assert.True (scene.PlayerWon.Value);
		// A win pays 20 + 10 plus whole seconds, so 30.4 s gives 20 + 10 + 30 = 60.
		Assert.Equal (20 + 10 + Mathf.FloorToInt (scene.Gameplay.MatchDurationTimer.TimeElapsed), scene.PlayerTurret.Reward);
		Assert.Equal (1, PlayerAccountController.SharedController.Account.WonMatches[MatchConfig.MatchCategory.Quickmatch]);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ALevelUpCostsGoldAndIsRefusedWhenItCannotBePaid ()
	{
		World.Reset ();
		MatchScene scene = Started ();
		Turret turret = scene.PlayerTurret;
		// Level-ups go through the first input controller, the player's, so the gold and ownership
		// checks apply to them.
		var input = (TurretInputController)scene.Instance.InputControllers[0];
		Block cannon = turret.GetBlock ("Cannon");

		// Level 1 costs 10 + 1 × 10.
		turret.Gold = 19;
		// 19 gold is one short of the 20 needed for level 1, so the level is refused.
		input.LevelUpBlock (cannon);
		Assert.Equal (0, cannon.Level);
		// With 45 gold the level-up succeeds and leaves 45 − 20 = 25, and level 1 raises the
		// Cannon to toughness 40 and attack 2.
		turret.Gold = 45;
		input.LevelUpBlock (cannon);
		Assert.Equal (1, cannon.Level);
		Assert.Equal (25, turret.Gold);
		Assert.Equal (40f, cannon.Toughness);
		Assert.Equal (2f, cannon.GetStat ("Attack").Amount.CompositeValue);
		// No level 2; no level-up of the other turret's blocks.
		input.LevelUpBlock (cannon);
		input.LevelUpBlock (scene.CpuTurret.GetBlock ("Tower"));
		Assert.Equal (1, cannon.Level);
		Assert.Equal (0, scene.CpuTurret.GetBlock ("Tower").Level);
		Assert.Equal (25, turret.Gold);

		// A modifier making level-ups half as dear again.
		Block baseBlock = turret.GetBlock ("Base");
		// With a cost factor of 1.5 the Base block's level 1 costs 20 × 1.5 = 30.
		var dearer = new GameObject ("Dearer").AddComponent<LevelUpCostModifier> ().Set ("costFactor", 1.5f);
		baseBlock.AddModifierContext (new LevelUpCostModifierContext { Modifier = dearer, Owner = baseBlock, Target = baseBlock });
		// At 25 gold the dearer level is refused; with exactly 30 it goes through and leaves 0.
		input.LevelUpBlock (baseBlock);
		Assert.Equal (0, baseBlock.Level);
		turret.Gold = 30;
		input.LevelUpBlock (baseBlock);
		Assert.Equal (1, baseBlock.Level);
		Assert.Equal (0, turret.Gold);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AStackingPowerUpBoostsTheBlocksForItsDurationThenWearsOff ()
	{
		World.Reset ();
		MatchScene scene = Started ();
		Turret turret = scene.PlayerTurret;
		CombatStat attack = turret.GetBlock ("Cannon").GetStat ("Attack");
		ActivatedCollectible rage = MatchScene.Rage ();

		// The two uses overlap, the second starting ten frames after the first, so their boosts of
		// 2 and 1 add up.
		turret.AddPowerUp (rage, 2f);
		turret.UsePowerUp ();
		EngineHost.RunFrames (10);
		turret.AddPowerUp (rage, 1f);
		turret.UsePowerUp ();
		EngineHost.RunFrames (1);
		Assert.Equal (3f, attack.Amount.CompositeValue);
		// The Base block shows the same 3 as the Cannon, so the boost reaches both blocks and not
		// only one.
		Assert.Equal (3f, turret.GetBlock ("Base").GetStat ("Attack").Amount.CompositeValue);

		EngineHost.RunFrames (10);
		// The first use, worth 2, wears off first and leaves 1; ten frames later the second has
		// gone too, back to 0.
		Assert.Equal (1f, attack.Amount.CompositeValue);
		EngineHost.RunFrames (10);
		Assert.Equal (0f, attack.Amount.CompositeValue);

		// A stacking stat modifier taken off the block gives its amount back too.
		Block cannon = turret.GetBlock ("Cannon");
		// A stacking modifier adding 2 to Attack is put on the Cannon directly through a modifier
		// context, outside the power-up path.
		var rally = new GameObject ("Rally").AddComponent<CombatStatsModifier> ()
			.Set ("config", new CombatStatModifierConfig ().Set ("statName", "Attack").Set ("amount", 2f).Set ("stackingEnabled", true));
		var rallying = new CombatStatsModifierContext { Modifier = rally, Owner = cannon, Target = cannon };
		cannon.AddModifierContext (rallying);
		Assert.Equal (2f, attack.Amount.CompositeValue);
		// Removing that same context must take away exactly the 2 it added.
		cannon.RemoveModifierContext (rallying);
		Assert.Equal (0f, attack.Amount.CompositeValue);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AnAbilityFinishesOnceEachOfItsEffectsHasCompleted ()
	{
		World.Reset ();
		Block tester = MatchScene.NewBlock ("Tester", 50f);
		MatchScene.AddAbility (tester, "Volley", 0f, false, go => MatchScene.Attack (go, 1f),
			go => go.AddComponent<WaitingEffect> ().Set ("delay", 0.5f));
		// Each call adds a new GlobalTargetingPolicy to the object it is given, reaching neutral
		// zones and requiring the Collectible trait, so Search and Clear each own a separate
		// policy.
		Func<GameObject, TargetingPolicy> collectibles = go => go.AddComponent<GlobalTargetingPolicy> ().Set ("neutralZones", true)
			.Set ("requiredTraits", new List<Actor.Trait> { Actor.Trait.Collectible });
		MatchScene.AddAbility (tester, "Search", 0f, false,
			go => go.AddComponent<CollectibleGatheringEffect> ().Set ("waitingTime", 1f).Set ("targeting", collectibles (go)));
		MatchScene.AddAbility (tester, "Clear", 0f, false, go => go.AddComponent<ActorDismissEffect> ().Set ("targeting", collectibles (go)));
		MatchScene.Prefab (tester);
		MatchScene scene = Started (new List<Block> { tester }, new List<Block> { MatchScene.Cannon ("Target", 50f, 0f) });
		// tester is read again from the player's turret, so the handler and the activations below
		// go to the block the match uses.
		tester = scene.PlayerTurret.GetBlock ("Tester");
		var finished = new List<string> ();
		// finished records ability names in the order AbilityFinished fires.
		tester.AbilityFinished += (actor, context) => finished.Add (context.Ability.name);
		EngineHost.RunFrames (1);

		// Two effects: an attack, then a wait.
		Assert.True (tester.ActivateAbility (tester.Abilities[0]));
		// Nothing to gather: the search ends after its waiting time.
		Assert.True (tester.ActivateAbility (tester.Abilities[1]));
		EngineHost.RunFrames (8);
		// After 8 frames only Volley has finished; Search, with its longer waiting time, finishes
		// within the next 3 frames.
		Assert.Equal (new[] { "Volley" }, finished);
		EngineHost.RunFrames (3);
		Assert.Equal (new[] { "Volley", "Search" }, finished);

		// The generator's first Gold, dismissed once.
		NeutralZone zone = scene.Instance.NeutralZones[0];
		// This waits until the zone holds more than one actor and then watches the one at index 1.
		Assert.True (EngineHost.RunUntil (() => zone.Actors.Count > 1, 50));
		Actor gold = zone.Actors[1];
		int dismissed = 0;
		gold.Dismissed += actor => dismissed++;
		Assert.True (tester.ActivateAbility (tester.Abilities[2]));
		EngineHost.RunFrames (5);
		// Clear must dismiss the Gold exactly once, and it reports finished only afterwards.
		Assert.Equal (1, dismissed);
		Assert.Equal (new[] { "Volley", "Search", "Clear" }, finished);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ADefenceStatReducesTheDamageItsBlockTakes ()
	{
		World.Reset ();
		Block tower = MatchScene.Cannon ("Tower", 30f, 3f);
		// The Tower gets an Armor stat of 0.5 and a Defence stat that, through DefensiveStatLogic,
		// applies Armor as a factor to the damage taken.
		var armor = new GameObject ("Armor").AddComponent<CombatStat> ();
		armor.Amount = new FloatLinearAttribute (0.5f);
		armor.transform.parent = tower.StatsContainer.transform;
		var defence = new GameObject ("Defence").AddComponent<PercentageCombatStat> ().Set ("statName", "Armor").Set ("applyOperator", PercentageCombatStat.Operator.Factor);
		defence.Amount = new FloatLinearAttribute (1f);
		defence.gameObject.AddComponent<DefensiveStatLogic> ();
		defence.transform.parent = tower.StatsContainer.transform;
		MatchScene scene = Started (cpuBlocks: new List<Block> { MatchScene.BaseBlock (), tower, MatchScene.Barracks () });
		Block built = scene.CpuTurret.GetBlock ("Tower");
		float toughness = built.CurrentToughness;

		scene.PlayerTurret.GetBlock ("Cannon").DealDamage (built, new FloatLinearAttribute (20f), null);

		// 20 damage × 0.5 armor takes 10 toughness off the Tower.
		Assert.Equal (toughness - 10f, built.CurrentToughness);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AUnitJoiningALevelledBlockGetsEachLevelBonusOnce ()
	{
		World.Reset ();
		Block kennel = MatchScene.Barracks ();
		MatchScene.Levels (((UnitCreationEffect)kennel.Abilities[0].Effects[0]).UnitPrefab, 0f, 4f);
		MatchScene scene = Started (new List<Block> { MatchScene.BaseBlock (), kennel });
		Block built = scene.PlayerTurret.GetBlock ("Barracks");
		// 20 gold pays exactly for level 1 (10 + 1 × 10).
		scene.PlayerTurret.Gold = 20;
		((TurretInputController)scene.Instance.InputControllers[0]).LevelUpBlock (built);
		Assert.Equal (1, built.Level);

		EngineHost.RunFrames (10);
		Assert.True (built.ActivateAbility (built.Abilities[0]));
		Assert.True (EngineHost.RunUntil (() => built.Actors.Count > 0, 50));

		// The Soldier's 10 toughness and its level 1 bonus of 4, once.
		var soldier = (CombatActor)built.Actors[0];
		Assert.Equal (1, soldier.Level);
		// Both the maximum and the current toughness must equal 10 + 4 = 14; a value of 18 would
		// mean the bonus was applied twice.
		Assert.Equal (14f, soldier.Toughness);
		Assert.Equal (14f, soldier.CurrentToughness);
		Assert.Empty (EngineHost.Exceptions);
	}

	/// <summary>
	/// Passes both block lists to MatchScene.Build as given and waits up to 100 for MatchStarted,
	/// failing the test if the match does not start.
	/// </summary>
	private static MatchScene Started (List<Block> playerBlocks = null, List<Block> cpuBlocks = null)
	{
		MatchScene scene = MatchScene.Build (playerBlocks: playerBlocks, cpuBlocks: cpuBlocks);
		Assert.True (EngineHost.RunUntil (() => scene.MatchStarted, 100));
		return scene;
	}
}
