/*
 * Exercises block selection before a match through BlockSelectionScene, whose cells are looked up
 * by block identifier. The tests press cells, confirm buttons and the show-all toggle by hand.
 * Frames run between steps so the list can hide and come back after each confirmation. They check
 * the blocks the player turret ends with, the confirmation events and the indicator count. They
 * also check that an unlock the valor cannot pay leaves the archive, the label and the unlock
 * button unchanged and closes both detail popups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BlockSelectionTests
{
	[Fact]
	public void ThePlayerPicksTheTurretsBlocksAndTheMatchBeginsWithThem ()
	{
		World.Reset ();
		BlockSelectionScene scene = BlockSelectionScene.Build ();
		var confirmed = new List<string> ();
		// Block names are recorded in confirmation order, to compare with the turret's blocks
		// below.
		scene.Controller.BlockSelectionConfirmed += (controller, block) => confirmed.Add (block.name);
		bool started = false;
		scene.Match.Gameplay.MatchIsStarted += gameplay => started = true;
		// Ten frames let the scene finish starting before the first press.
		EngineHost.RunFrames (10);

		// The later press, on block_b, is the one confirmed first, and its confirm button is
		// shown.
		scene.Cell ("block_c").ButtonWasPressed ();
		scene.Cell ("block_b").ButtonWasPressed ();
		Assert.True (scene.Cell ("block_b").ConfirmButton.gameObject.activeSelf);
		scene.Cell ("block_b").ConfirmButtonWasPressed ();
		// Confirming hides the list; six frames later it is back for the next pick.
		Assert.False (scene.Root.BlocksList.gameObject.activeSelf);
		EngineHost.RunFrames (6);
		Assert.True (scene.Root.BlocksList.gameObject.activeSelf);
		scene.Cell ("block_c").ButtonWasPressed ();
		scene.Cell ("block_c").ConfirmButtonWasPressed ();
		EngineHost.RunFrames (3);

		Assert.True (started);
		// Base comes first, then the picks in the order confirmed: Cannon from block_b, then
		// Barracks from block_c.
		Assert.Equal (new[] { "Base", "Cannon", "Barracks" }, scene.Match.PlayerTurret.SortedBlocks.Select (block => block.name));
		Assert.Equal (new[] { "Cannon", "Barracks" }, confirmed);
		Assert.Equal (5, scene.Root.IndicatorContainer.transform.childCount);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AConfirmedBlocksCellOffersNoConfirmButtonAfterShowAll ()
	{
		World.Reset ();
		BlockSelectionScene scene = BlockSelectionScene.Build ();
		EngineHost.RunFrames (10);
		scene.Cell ("block_b").ButtonWasPressed ();
		scene.Cell ("block_b").ConfirmButtonWasPressed ();
		EngineHost.RunFrames (6);

		// Setting the toggle value and then calling its handler mimics a press; block_b, already
		// confirmed, must not offer confirmation again.
		scene.Root.ShowAllToggle.Toggle.value = true;
		scene.Root.ShowAllToggle.OnTogglePressed ();
		EngineHost.RunFrames (2);

		Assert.False (scene.Cell ("block_b").ConfirmButton.gameObject.activeSelf);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void UnlockingABlockBeyondTheValorUnlocksNothingAndKeepsTheValor ()
	{
		World.Reset ();
		BlockSelectionScene scene = BlockSelectionScene.Build ();
		ArchiveController archive = ArchiveController.SharedController;
		// The valor is set before the frames run, so the toggle's label is expected to read 10.
		archive.ValorPoints = 10;
		EngineHost.RunFrames (10);
		scene.Root.ShowAllToggle.Toggle.value = true;
		scene.Root.ShowAllToggle.OnTogglePressed ();
		EngineHost.RunFrames (2);

		scene.Cell ("block_a").UnlockButtonWasPressed ();
		// The detail popup opens a confirmation popup; confirming with too little valor must
		// change nothing.
		Object.FindObjectOfType<BlockDetailUIRoot> ().DetailController.OnUnlockItemPressed ();
		Object.FindObjectOfType<BlockConfirmationDetailUIRoot> ().ConfirmationDetailController.OnConfirmButtonPressed ();
		EngineHost.RunFrames (1);

		Assert.Equal (10, archive.ValorPoints);
		Assert.False (archive.IsItemUnlocked (archive.GetBlockItem ("block_a")));
		Assert.Equal ("10", scene.Root.ShowAllToggle.ValorPointsLabel.text);
		Assert.True (scene.Cell ("block_a").UnlockButton.gameObject.activeSelf);
		// Both popups are gone after one frame.
		Assert.Null (Object.FindObjectOfType<BlockDetailUIRoot> ());
		Assert.Null (Object.FindObjectOfType<BlockConfirmationDetailUIRoot> ());
		Assert.Empty (EngineHost.Exceptions);
	}
}
