/*
 * A team's turret: a stack of blocks keyed by floor index, plus gold, a power-up and a reward.
 * Blocks holds every assigned block, while SortedBlocks caches them in floor order, keeping only
 * in-combat blocks once a team is set; the cache is cleared by SetBlock and RemoveActor. Gold
 * changes re-evaluate which blocks can level up, and LevelUpBlock pays from gold. Power-up amounts
 * accumulate per collectible until UsePowerUp turns them into a temporary ability. Block defeat
 * events and collectible dismissal are re-raised as turret events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Turret : Actor, ICombatZone
{
	[SerializeField] BlockLevelUpCostConfig blockLevelUpCost;
	
	Dictionary<int, Block> blocks;
	List<Block> sortedBlocks;
	
	[SerializeField] List<Modifier> localModifiers;
	
	Team team;
	
	int gold;
	private const string TotalAmountStatName = "Total Amount";

	ActivatedCollectibleContext powerUpContext;
	
	int reward;

	/// <summary>
	/// Snapshot of the base-block check taken when gameplay ends; it is read in place of the live
	/// check once isInCombat is false.
	/// </summary>
	bool hasOnlyBaseBlocks;
	bool isInCombat = true;

	#region Events

	public event Action<ICombatZone, Actor> ActorAdded;
	public event Action<ICombatZone, Actor> ActorRemoved;

	public event Action<ICombatZone, CombatActor, CombatActor> ActorDefeatedTarget;

	public event Action<Turret> GoldValueChanged;
	public event Action<Turret> PowerUpValueChanged;
	public event Action<Turret> ActivatedCollectibleDismissed;
	public event Action<Turret, Block> BlockDidLevelUp;

	public event Action<Turret> TurretGameplayStarted;

	public event Action<Turret> TurretIsOutOfCombat;

	#endregion

	#region Properties

	public BlockLevelUpCostConfig BlockLevelUpCost {
		get {
			return blockLevelUpCost;
		}
	}

	public Dictionary<int, Block> Blocks {
		get {
			return blocks ?? (blocks = new Dictionary<int, Block>());
		}
	}

	public List<Block> SortedBlocks {
		get {
			// The list is built lazily and kept until SetSortedBlocksNeedReload clears it, so
			// changes to Blocks are not seen until then.
			return sortedBlocks ?? (sortedBlocks = LoadSortedBlocks());
		}
	}

	public List<Block> LevelableBlocks {
		get {
			// Each read recomputes every sorted block's IsLevelable flag.
			return GetLevelableBlocks();
		}
	}

	bool IsBlockLevelable (Block block)
	{
		// A block qualifies when a config exists for its next level and gold covers the cost; a
		// cost of 6, for example, needs at least 6 gold. Nothing is paid here.
		bool hasNextLevel = block != null && block.GetLevelConfig(block.Level + 1) != null;
		bool hasLevelUpCost = BlockLevelUpCost != null && Gold >= BlockLevelUpCost.GetCost(block);
		return hasNextLevel && hasLevelUpCost;
	}

	public int BlockLevel {
		get {
			int blockLevel = 0;
			foreach (Block block in SortedBlocks) {
				blockLevel += block.Level;
			}
			return blockLevel;
		}
	}

	public List<Modifier> LocalModifiers {
		get {
			return localModifiers;
		}
	}

	public Team Team {
		get {
			return team;
		}
		set {
			team = value;
		}
	}

	public int Index { get; set; }

	public override int FloorIndex {
		get {
			return 0;
		}
	}

	public Turret EnemyTurret {
		get {
			return team == null ? null : team.GetEnemyTurret(this);
		}
	}

	public int Gold {
		get {
			return gold;
		}
		set {
			// An unchanged value returns early, so no event fires and the levelable flags are not
			// refreshed.
			if (value == gold) {
				return;
			}

			gold = value;

			// This call is made for its side effect of updating each block's IsLevelable flag; the
			// returned list is discarded.
			GetLevelableBlocks();
			
			EventUtilities.Notify(GoldValueChanged, this);
		}
	}

	public ActivatedCollectibleContext PowerUpContext {
		get {
			return powerUpContext;
		}
		set {
			powerUpContext = value;
		}
	}

	public int Reward {
		get {
			return reward;
		}
		set {
			reward = value;
		}
	}

	public CombatActor SelfCombatActor {
		get {
			return null;
		}
	}

	public GameObject GameObject {
		get {
			return gameObject;
		}
	}

	public Transform GraveyardContainerTransform {
		get {
			return this.Team == null ? null : this.Team.GraveyardContainerTransform;
		}
	}
	
	public Turret ContainerTurret {
		get {
			return this;
		}
	}

	#endregion

	public void AddActor (Actor actor)
	{
	}

	public void RemoveActor (Actor actor)
	{
		Block block = actor as Block;
		// Only blocks currently in SortedBlocks are handled; other actors are ignored.
		if (block == null || !SortedBlocks.Contains(block)) {
			return;
		}

		EndBlockGameplay(block);

		// The cache is cleared so the base-block check below reads a freshly rebuilt list.
		SetSortedBlocksNeedReload();

		if (HasOnlyBaseBlocks) {
			EventUtilities.Notify(TurretIsOutOfCombat, this);
		}
	}

	void EndBlockGameplay (Block block)
	{
		EndListeningToBlockEvents(block);
	}

	void SetSortedBlocksNeedReload ()
	{
		sortedBlocks = null;
	}

	public bool HasOnlyBaseBlocks {
		get {
			// During combat the answer is recomputed from the current sorted blocks; afterwards
			// the snapshot from EndGameplay is returned.
			if (isInCombat) {
				return CalculateHasOnlyBaseBlocks();
			}

			return hasOnlyBaseBlocks;
		}
	}

	bool CalculateHasOnlyBaseBlocks ()
	{
		foreach (Block block in SortedBlocks) {
			if (!block.IsBaseBlock) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Gets the AI's target.
	/// </summary>
	/// <returns>The AI's target.</returns>
	/// <param name="attacker">The attacker.</param>
	public CombatActor GetAutoTarget (CombatActor attacker)
	{
		Block attackersBlock = attacker as Block;
		// IndexOf returns -1 when the attacker is not a block or is not among the sorted blocks,
		// and that yields no target.
		int blockIndex = GetBlockIndex(attackersBlock);

		if (Team == null || blockIndex < 0) {
			return null;
		}
		
		return Team.GetAutoTarget(this, blockIndex);
	}

	public int GetBlockIndex (Block block)
	{
		int result = SortedBlocks.IndexOf(block);
		return result;
	}

	public List<CombatActor> GetAlliedTargets ()
	{
		return GetCombatActors();
	}

	public List<CombatActor> GetOpposingTargets ()
	{
		return this.Team == null ? null : this.Team.GetOpposingTargets();
	}

	public List<CombatActor> GetNeutralTargets ()
	{
		return this.Team == null ? null : this.Team.GetNeutralTargets();
	}

	public List<CombatActor> GetCombatActors ()
	{
		List<CombatActor> result = new List<CombatActor>();

		foreach (Block block in Blocks.Values) {
			result.Add(block);
			result.AddRange(block.GetCombatActors());
		}
		
		return result;
	}

	public List<Actor> GetNeutralActors ()
	{
		return this.Team == null ? null : this.Team.GetNeutralActors();
	}

	#region Gameplay Commands

	public override void BeginGameplay ()
	{
		base.BeginGameplay();

		if (Team == null) {
			return;
		}

		// This iterates Blocks.Values rather than the cached sorted list, so every assigned block
		// is started.
		foreach (Block block in Blocks.Values) {
			BeginBlockGameplay(block, AbilityActivationCoordinator);
		}

		// Announced once the blocks are in combat, so listeners reading SortedBlocks find them.
		EventUtilities.Notify(TurretGameplayStarted, this);
	}

	public override void EndGameplay ()
	{
		base.EndGameplay();

		// The snapshot is taken before isInCombat goes false and before the blocks end gameplay.
		hasOnlyBaseBlocks = CalculateHasOnlyBaseBlocks();
		isInCombat = false;

		foreach (Block block in Blocks.Values) {
			EndListeningToBlockEvents(block);
			block.EndGameplay();
		}
	}

	#endregion

	public CombatActor GetFrontLineActor (int floorIndex)
	{
		if (SortedBlocks.Count <= 0) {
			return null;
		}

		// Out-of-range floors are clamped: with three blocks, floor 5 maps to index 2 and floor -1
		// maps to index 0.
		int blockIndex = Mathf.Clamp(floorIndex, 0, SortedBlocks.Count - 1);
		Block block = SortedBlocks[blockIndex];
		return block.GetFrontLineActor();
	}

	public List<Block> GetLevelableBlocks ()
	{
		List<Block> result = new List<Block>();
		
		foreach (Block block in SortedBlocks) {
			block.IsLevelable = IsBlockLevelable(block);

			if (block.IsLevelable) {
				result.Add(block);
			}
		}
		
		return result;
	}

	public void SetBlock (int floorIndex, Block block)
	{
		// Removing first means a null block simply empties that floor.
		Blocks.Remove(floorIndex);
		AddBlockIfNeeded(floorIndex, block);
		SetSortedBlocksNeedReload();
	}

	bool AddBlockIfNeeded (int floorIndex, Block block)
	{
		if (block == null) {
			return false;
		}

		AddLocalModifiersToBlock(block);

		// Replace existing block
		Blocks[floorIndex] = block;
		return true;
	}

	void AddLocalModifiersToBlock (Block block)
	{
		foreach (Modifier localModifier in LocalModifiers) {
			AddLocalModifierToBlock(block, localModifier);
		}
	}

	void AddLocalModifierToBlock (Block block, Modifier modifier)
	{
		if (block == null || modifier == null) {
			return;
		}

		ModifierContext modifierContext = modifier.CreateContext();
		modifierContext.Owner = block;
		modifierContext.Target = block;
		
		block.AddModifierContext(modifierContext);
	}

	public List<Block> LoadSortedBlocks ()
	{
		List<int> indices = new List<int>(Blocks.Keys);
		// Keys are sorted ascending, so floors 3, 0 and 1 come out as 0, 1, 3; gaps in the
		// numbering produce no empty entries.
		indices.Sort();

		List<Block> result = new List<Block>();
		foreach (int index in indices) {
			Block block = Blocks[index];
			// Without a team every block is listed; with a team, only blocks reporting IsInCombat
			// are listed.
			if (team == null || block.IsInCombat) {
				result.Add(block);
			}
		}

		return result;
	}

	#region Combat Command

	void BeginBlockGameplay (Block block, AbilityActivationCoordinator abilityActivationCoordinator)
	{
		if (block == null) {
			return;
		}

		BeginListeningToBlockEvents(block);

		// The turret becomes the block's zone before the block begins gameplay.
		block.Zone = this;
		block.AbilityActivationCoordinator = abilityActivationCoordinator;
		block.BeginGameplay();
	}

	void BeginListeningToBlockEvents (Block block)
	{
		if (block == null) {
			return;
		}

		block.ActorDefeatedTarget += BlockActorDefeatedTarget;
	}

	public void BlockActorDefeatedTarget (ICombatZone zone, CombatActor actor, CombatActor target)
	{
		Block zoneBlock = zone as Block;
		// Only events from blocks held in Blocks are forwarded, and they are re-raised with this
		// turret as the source.
		if (zone == null || zoneBlock == null || !Blocks.ContainsValue(zoneBlock) || actor == null || target == null) {
			return;
		}

		EventUtilities.Notify(ActorDefeatedTarget, this, actor, target);
	}

	void EndListeningToBlockEvents (Block block)
	{
		if (block == null) {
			return;
		}

		block.ActorDefeatedTarget -= BlockActorDefeatedTarget;
	}

	public void LevelUpBlock (Block block)
	{
		// Reading LevelableBlocks refreshes all flags first. CouldPayForLevelUp runs last because
		// it deducts the cost, so no gold is spent on a block that is not levelable.
		if (block == null || !LevelableBlocks.Contains(block) || !CouldPayForLevelUp(block)) {
			return;
		}

		block.Level++;
		EventUtilities.Notify(BlockDidLevelUp, this, block);
	}

	bool CouldPayForLevelUp (Block block)
	{
		int cost = 0;
		// This both checks and pays: with 10 gold and a cost of 6 it returns true and gold becomes
		// 4, which also raises GoldValueChanged.
		bool result = block != null && BlockLevelUpCost != null && Gold >= (cost = BlockLevelUpCost.GetCost(block));

		if (result) {
			Gold -= cost;
		}

		return result;
	}
	
	#endregion

	public void TrimBlocks ()
	{
		// Floors are renumbered from 0 in sorted order, so keys 0, 2 and 5 become 0, 1 and 2, and
		// blocks absent from the sorted list are dropped. The cached list survives the Clear, so
		// the loop bound is unaffected.
		List<Block> sortedBlocks = SortedBlocks;

		Blocks.Clear();
		
		for (int floorIndex = 0; floorIndex < SortedBlocks.Count; floorIndex++) {
			Blocks[floorIndex] = sortedBlocks[floorIndex];
		}
	}

	public bool HasBlockNamed (string blockName)
	{
		return GetBlock(blockName) != null;
	}

	public Block GetBlock (string blockName)
	{
		foreach (Block block in SortedBlocks) {
			if (block.name.Equals(blockName)) {
				return block;
			}
		}

		return null;
	}

	#region Abilities

	public void AddPowerUp (Collectible collectible, float amount)
	{
		if (collectible == null || amount <= 0) {
			return;
		}
		
		HandleAddPowerUp(collectible, amount);
	}

	void HandleAddPowerUp (Collectible collectible, float amount)
	{
		CreatePowerUpIfNeeded(collectible);
		RefreshPowerUpContext(amount);
	}

	void CreatePowerUpIfNeeded (Collectible collectible)
	{
		// A collectible with a different name replaces the context and its accumulated amount,
		// while the same name keeps adding; for example, 2 then 3 gives 5.
		if (PowerUpContext == null || collectible.name != PowerUpContext.Collectible.name) {
			CreatePowerUpContext(collectible);
		}
	}

	void CreatePowerUpContext (Collectible collectible)
	{
		PowerUpContext = new ActivatedCollectibleContext();
		PowerUpContext.Collectible = collectible;
		// Removing before adding keeps the handler attached only once, even if the same
		// collectible is set up again.
		PowerUpContext.Collectible.Dismissed -= ActivatedCollectibleWasDismissed;
		PowerUpContext.Collectible.Dismissed += ActivatedCollectibleWasDismissed;
	}

	void RefreshPowerUpContext (float amount)
	{
		PowerUpContext.TotalAmount += amount;
		
		EventUtilities.Notify(PowerUpValueChanged, this);
	}

	void ActivatedCollectibleWasDismissed (Actor actor)
	{
		if (actor == null) {
			return;
		}
		
		EventUtilities.Notify(ActivatedCollectibleDismissed, this);
	}

	public void UsePowerUp ()
	{
		if (PowerUpContext == null) {
			return;
		}
		
		HandleUsePowerUp();
	}

	void HandleUsePowerUp ()
	{
		Ability result = PowerUpContext.Collectible.GetPowerUpAbility();

		// Nothing is consumed when there is no ability or the total is exactly zero, and the
		// context is kept.
		if (result == null || PowerUpContext.TotalAmount == 0f) {
			return;
		}

		CombatStat totalAmountStat = GetStat(TotalAmountStatName);
		// The accumulated total is written into the stat named by TotalAmountStatName before
		// activation.
		totalAmountStat.Amount = new FloatLinearAttribute(PowerUpContext.TotalAmount);
		
		// The ability is held only while it runs; AbilityActivationFinished removes it again.
		Abilities.Add(result);
		ActivateAbility(result);
		
		PowerUpContext = null;
		
		EventUtilities.Notify(PowerUpValueChanged, this);
	}

	public override void AbilityActivationFinished (AbilityActivationContext abilityActivationContext)
	{
		base.AbilityActivationFinished(abilityActivationContext);
		
		Abilities.Remove(abilityActivationContext.Ability);
	}

	#endregion

	#region Modifiers

	public void AddLocalModifier (Modifier modifier)
	{
		if (modifier == null) {
			return;
		}

		LocalModifiers.Add(modifier);

		foreach (Block block in Blocks.Values) {
			AddLocalModifierToBlock(block, modifier);
		}
	}

	public void AddZoneModifier (Modifier modifierToAdd)
	{
		if (modifierToAdd == null) {
			return;
		}

		foreach (Block block in SortedBlocks) {
			block.AddZoneModifier(modifierToAdd);
		}
	}

	#endregion
}
