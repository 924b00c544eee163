/*
 * Checks that the battlefield view built by SceneViewScene follows the match: one block component
 * for each block, a unit component for each CPU unit, the Soldier's spawn sound, its attack
 * trigger and movement, and the removal of a destroyed block's piece. The view is captured through
 * MatchScene.Build's extra callback, and the BlockComponentAdded handlers are attached as soon as
 * Build returns. A second test checks that a collectible lying in the neutral zone from the start
 * keeps exactly one scene component after the battlefield is rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneViewTests
{
	[Fact]
	public void TheSceneViewFollowsTheMatch ()
	{
		World.Reset ();
		BattlefieldSceneController view = null;
		MatchScene match = MatchScene.Build (cpuBlocks: SceneViewScene.WalkingSoldierCpuBlocks (), extra: scene => view = SceneViewScene.Build (scene));
		var added = view.Root.TurretComponents.ToDictionary (turret => turret, turret => new List<BlockSceneComponent> ());
		// Each handler records the block pieces its turret announces, keyed by sender, so they can
		// later be compared in order with that turret's SortedBlocks.
		view.Root.TurretComponents.ForEach (turret => turret.BlockComponentAdded += (sender, block) => added[sender].Add (block));

		// The first Soldier walks from the Barracks to the player's block it attacks.
		UnitSceneComponent soldier = null;
		// The assignment inside the lambda keeps the Soldier found on the last polled frame;
		// polling stops once that Soldier's first character has started moving.
		Assert.True (EngineHost.RunUntil (() => (soldier = Soldiers (match, view).FirstOrDefault ()) != null
			&& soldier.CharacterComponents[0].MovementController.MovementStarted, 1000));

		// One piece was made for each block, and each unit has its own.
		Assert.All (view.Root.TurretComponents, turret => Assert.Equal (turret.Turret.SortedBlocks, added[turret].Select (block => block.Block)));
		Assert.All (match.CpuTurret.SortedBlocks.SelectMany (block => block.Actors).OfType<Unit> (),
			unit => Assert.Equal (unit, view.TransformsForActor[unit].GetComponent<UnitSceneComponent> ().Unit));
		CharacterSceneComponent character = soldier.CharacterComponents[0];
		// Exactly one one-shot clip, the spawn clip, has played, and exactly one animator trigger,
		// Attack, has fired.
		Assert.Equal (SceneViewScene.SpawnClip, Assert.Single (character.AudioSource.OneShots).name);
		Transform target = character.MovementController.ToTransform;
		// The movement target must be a piece of the player's turret, the first turret component.
		Assert.Contains (view.Root.TurretComponents[0].BlockComponents, block => block.transform == target);
		Assert.Equal ("Attack", Assert.Single (character.Animator.Triggers));
		float distance = Vector3.Distance (character.transform.position, target.position);
		EngineHost.RunFrames (3);
		// Three frames later the character must be closer to the target, so it is moving toward
		// it.
		Assert.True (Vector3.Distance (character.transform.position, target.position) < distance);

		// The player's Cannon brings the Tower down.
		Block tower = match.CpuTurret.SortedBlocks[1];
		BlockSceneComponent towerPiece = view.TransformsForActor[tower].GetComponent<BlockSceneComponent> ();
		Assert.True (EngineHost.RunUntil (() => !tower.IsInCombat, 1000));
		// Unity's overloaded == reports a destroyed component as null, so this checks that the
		// piece was destroyed while the test still holds its reference.
		Assert.True (towerPiece == null);
		Assert.DoesNotContain (towerPiece, view.Root.TurretComponents[1].BlockComponents);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ACollectibleInTheZoneFromTheStartKeepsOneSceneComponent ()
	{
		World.Reset ();
		BattlefieldSceneController view = null;
		MatchScene match = MatchScene.Build (extra: scene =>
		{
			view = SceneViewScene.Build (scene);
			((NeutralZoneBuilder)scene.Config.BuilderCoordinator.OrderedBuilders[2]).ActorPrefabs.Add (MatchScene.GoldGenerator ().CollectibleTable[0].CollectiblePrefab);
		});
		bool built = false;
		// The flag is set when BattlefieldBuilt fires, and RunUntil waits up to 1000 for it.
		match.Gameplay.BattlefieldBuilt += gameplay => built = true;

		// The turrets' progress rebuilds the zone's view while the Gold lies there.
		Assert.True (EngineHost.RunUntil (() => built, 1000));

		// Single fails unless the zone holds exactly one Collectible, and the zone's view must
		// hold exactly one live component, pointing at that Gold.
		Collectible gold = match.Instance.NeutralZones[0].Actors.OfType<Collectible> ().Single ();
		ActorSceneComponent piece = Assert.Single (view.Root.NeutralZoneComponents[0].ActorComponents);
		Assert.True (piece != null);
		Assert.Equal (gold, ((CollectibleSceneComponent)piece).Collectible);
		Assert.Empty (EngineHost.Exceptions);
	}

	private static IEnumerable<UnitSceneComponent> Soldiers (MatchScene match, BattlefieldSceneController view)
	{
		// Before the match instance exists there are no units to look for; after that, only CPU
		// units that already have a transform in the view are returned.
		if (match.Instance == null)
		{
			return Enumerable.Empty<UnitSceneComponent> ();
		}
		return match.CpuTurret.SortedBlocks.SelectMany (block => block.Actors).OfType<Unit> ()
			.Where (view.TransformsForActor.ContainsKey).Select (unit => view.TransformsForActor[unit].GetComponent<UnitSceneComponent> ());
	}
}
