/*
 * When a match clone is created, fills the opponent builder's interactive block list with randomly
 * chosen blocks from the opponent account's archive, never repeating an archive entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomFloorsGenerator : MatchConfigComponent
{
    // Methods
    private void GenerateFloors(MatchConfig config)
    {
        PlayerController opponentController = config.OpponentPlayer;
        // The builder at position 1 of OrderedBuilders is taken as the opponent's; any other
        // builder type stops generation.
        AlternateAutoTurretBuilder opponentBuilder = (config.BuilderCoordinator.OrderedBuilders[1]) as AlternateAutoTurretBuilder;
        if (opponentBuilder == null ) return;

        List<BlockArchiveEntry> blockEntries = new List<BlockArchiveEntry>(opponentController.PlayerAccount.Archive.BlockEntries.Values);
        // One fewer block than MaxNumberOfBlocks is drawn, and removing each pick keeps later
        // draws distinct.
        for (int index = 0; index < opponentBuilder.MaxNumberOfBlocks - 1; index++)
        {
            int randomBlockIndex = Random.Range(0, blockEntries.Count);
            BlockArchiveEntry blockEntry = blockEntries[randomBlockIndex];
            Block blockPrefab = blockEntry.BlockItem.Block;
            opponentBuilder.InteractiveBlockPrefabs.Add(blockPrefab);
            blockEntries.RemoveAt(randomBlockIndex);
        }        
    }

    public override void OnMatchInstanceCreated(MatchConfig config)
    {
        GenerateFloors(config);
    }
}
