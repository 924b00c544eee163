/*
 * When a match clone is created, equips the opponent with sigils and block masteries paid for from
 * a single level budget. The budget is either the shared player account's total turret level or a
 * fixed inspector value. Sigils come first: a configured list is inscribed as is, otherwise each
 * sigil slot gets the strongest random sigil the budget allows. Masteries then go to the blocks in
 * the opponent builder, following presets matched by block identifier, and each mastery costs as
 * many levels as there are copies of that block.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomMasteriesAndSigilsGenerator : MatchConfigComponent
{
    // Members
    [SerializeField] private List<MasteriesPresetConfig> presetConfigs;
    [SerializeField] private List<Sigil> sigilsToInscribe;
    [SerializeField] private bool shouldCalculateAvailableLevels;
    [SerializeField] private int prefixedAvailableLevels;
    [SerializeField] private bool masteriesDistributionFromTheTop;    
    /// <summary>
    /// Remaining level budget, shared by every generation step and reduced as sigils and masteries
    /// are granted.
    /// </summary>
    private int availableLevels;
    /// <summary>
    /// Number of copies of each block prefab in the opponent builder, used as the per-mastery cost
    /// for that block.
    /// </summary>
    private Dictionary<Block, int> blocksQuantity;        

    // Properties
    public List<MasteriesPresetConfig> PresetConfigs { get { return presetConfigs; } }
    public List<Sigil> SigilsToInscribe { get { return sigilsToInscribe; } }
    public bool ShouldCalculateAvailableLevels { get { return shouldCalculateAvailableLevels; } }
    public int PrefixedAvailableLevels { get { return prefixedAvailableLevels; } }
    public bool MasteriesDistributionFromTheTop { get { return masteriesDistributionFromTheTop; } }

    // Methods
    private void GenerateSigilsAndMasteries(MatchConfig config)
    {
        PlayerController opponentController = config.OpponentPlayer;
        if (ShouldCalculateAvailableLevels)
        {
            availableLevels = PlayerAccountController.SharedController.Account.CalculateTurretTotalLevel();
        } else
        {
            availableLevels = PrefixedAvailableLevels;
        }
        
        GenerateSigils(opponentController);
        
        AlternateAutoTurretBuilder opponentBuilder = (config.BuilderCoordinator.OrderedBuilders[1]) as AlternateAutoTurretBuilder;
        if (opponentBuilder == null) return;

        GenerateMasteries(opponentController, opponentBuilder);
    }

    private void GenerateSigils(PlayerController opponentController)
    {
        // A configured list is inscribed into slots 0, 1, 2 and onward in list order without
        // spending the budget, and random sigils are then skipped.
        if (SigilsToInscribe.Count > 0)
        {
            int inscribedSigilIndex = 0;
            foreach (Sigil sigil in SigilsToInscribe)
            {
                SigilSession sigilSession = opponentController.PlayerAccount.Archive.SigilSession;
                sigilSession.AddInscribedSigil(sigil, inscribedSigilIndex);
                inscribedSigilIndex = inscribedSigilIndex + 1;
            }
            return;
        }

        // Stops once the budget is used up; a slot can also stay empty when the budget is below
        // the cheapest sigil.
        for (int index = 0; index < opponentController.PlayerAccount.Archive.SigilSession.InscribedSigils.Count; index++)
        {
            if (availableLevels <= 0) return;
            FindSuitableSigil(opponentController, index);
        }
    }

    private void FindSuitableSigil(PlayerController opponentController, int inscribedSigilIndex)
    {
        // Tries levels 3, 2 and 1 and takes the first whose cost, level times
        // SigilLevelMultiplier, fits. With a multiplier of 10 and 25 levels left, level 3 needs 30
        // and fails, level 2 needs 20 and is chosen, leaving 5.
        for (int level = 3; level > 0; level--)
        {
            if (availableLevels >= level * PlayerAccount.SigilLevelMultiplier)
            {
                // SigilCollectionFilteredByLevel is queried with the zero-based level, so level 2
                // is looked up as 1.
                int zeroBasedLevel = level - 1;
                List<Sigil> levelSigils = ArchiveController.SharedController.SigilCollectionFilteredByLevel(zeroBasedLevel);
                int chosenSigilIndex = Random.Range(0, levelSigils.Count);
                Sigil chosenSigil = levelSigils[chosenSigilIndex];
                Archive opponentArchive = opponentController.PlayerAccount.Archive;
                opponentArchive.SigilSession.AddInscribedSigil(chosenSigil, inscribedSigilIndex);
                availableLevels = availableLevels - (level * PlayerAccount.SigilLevelMultiplier);
                return;
            }
        }
    }

    private void GenerateMasteries(PlayerController opponentController, AlternateAutoTurretBuilder opponentBuilder)
    {       
        // Each distinct block is counted once; later duplicates hit the ContainsKey check in
        // CalculateHowManySameBlocks.
        foreach (Block blockInstance in opponentBuilder.InteractiveBlockPrefabs)
        {
            CalculateHowManySameBlocks(blockInstance, opponentBuilder.InteractiveBlockPrefabs);
        }
        
        List<Block> sortedBlocks = GetSortedBlocksForMasteries();
        if (sortedBlocks == null) return;

        foreach (Block blockInstance in sortedBlocks)
        {
            // The first block whose copy count exceeds the remaining budget ends the whole pass,
            // so later blocks get nothing.
            if (availableLevels < BlocksQuantity[blockInstance]) return;
            BlockArchiveEntry blockEntry = opponentController.PlayerAccount.Archive.GetBlockEntry(blockInstance);
            FindBlockMasteriesPreset(opponentController, blockEntry);
        }
    }

    private List<Block> GetSortedBlocksForMasteries()
    {
        if (BlocksQuantity == null || BlocksQuantity.Keys.Count == 0) return null;

        List<Block> blocksListOriginal = new List<Block> (BlocksQuantity.Keys);

        // Reversing the key order makes masteries go out starting from the last key instead of the
        // first.
        if (MasteriesDistributionFromTheTop)
        {
            List<Block> blockListFromTheTop = new List<Block>();
            for (int index = blocksListOriginal.Count - 1; index >= 0; index--)
            {
                blockListFromTheTop.Add(blocksListOriginal[index]);
            }
            return blockListFromTheTop;
        } else
        {
            return blocksListOriginal;
        }
    }

    public Dictionary<Block, int> BlocksQuantity
    {
        get
        {
            return blocksQuantity ?? (blocksQuantity = new Dictionary<Block, int>());
        }
    }

    private void CalculateHowManySameBlocks(Block blockToCheck, List<Block> blocksList)
    {
        if (BlocksQuantity.ContainsKey(blockToCheck)) return;
        int howManyBlocks = 0;
        foreach (Block block in blocksList)
        {
            // Counting uses Equals, so the same prefab listed twice counts as 2.
            if (block.Equals(blockToCheck))
            {
                howManyBlocks = howManyBlocks + 1;
            }
        }
        BlocksQuantity[blockToCheck] = howManyBlocks;
    }

    private void FindBlockMasteriesPreset(PlayerController opponentController, BlockArchiveEntry blockEntry)
    {
        foreach (MasteriesPresetConfig presetConfig in PresetConfigs)
        {
            if (availableLevels < BlocksQuantity[blockEntry.BlockItem.Block]) return;
            if (blockEntry.BlockItem.Identifier.Equals(presetConfig.BlockIdentifier))
            {
                GenerateBlockMasteries(opponentController, blockEntry, presetConfig);
            }
        }
    }

    private void GenerateBlockMasteries(PlayerController opponentController, BlockArchiveEntry blockEntry, MasteriesPresetConfig config)
    {
        foreach (string masteryIdentifier in config.MasteriesIdentifierPreset)
        {
            if (availableLevels < BlocksQuantity[blockEntry.BlockItem.Block]) return;
            MasteryArchiveItem masteryItem = ArchiveController.SharedController.GetMasteryItem(masteryIdentifier);
            blockEntry.AddMastery(masteryItem);
            // Every mastery costs the block's copy count. A block appearing 3 times with 7 levels
            // left gets two masteries (7 to 4 to 1) before 1 falls below 3 and the loop stops.
            availableLevels = availableLevels - BlocksQuantity[blockEntry.BlockItem.Block];
        }
       
    }

    public override void OnMatchInstanceCreated(MatchConfig config)
    {
        GenerateSigilsAndMasteries(config);
    }
}
