/*
 * Applies a player's archive progress to a turret. Each inscribed sigil's modifier becomes a local
 * modifier on the turret. For each turret block, the archived mastery modifiers are added to the
 * block. A missing link anywhere in the chain (account, archive, entry or modifier list) quietly
 * skips that part, so SetupTurret only has an effect once both the account and the turret are set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerController {

	[SerializeField] private PlayerAccount playerAccount;

	[SerializeField] private Turret turret;


	public PlayerController (PlayerAccount playerAccount, Turret turret) {
		this.PlayerAccount = playerAccount;
		this.Turret = turret;
	}

	public PlayerAccount PlayerAccount {
		get {return this.playerAccount;}
		set {this.playerAccount = value;}
	}

	private Archive Archive {
		get { return this.PlayerAccount == null ? null : this.PlayerAccount.Archive; }
	}
	
	private List<Sigil> InscribedSigils {
		get { return Archive == null ? null : Archive.SigilSession == null ? null : Archive.SigilSession.InscribedSigils; }
	}

	public Turret Turret {
		get {return this.turret;}
		set {this.turret = value;}
	}
	
	public void SetupTurret() {
		SetupTurretSigils ();
		SetupTurretBlocks ();
	}
	
	private void SetupTurretSigils() {
		List<Sigil> inscribedSigils = this.InscribedSigils;

		if (inscribedSigils == null)
			return;

		foreach(Sigil inscribedSigil in inscribedSigils) {
			SetupTurretSigil(inscribedSigil);
		}
	}

	private void SetupTurretSigil(Sigil inscribedSigil) {
		if (this.Turret == null ||
		    inscribedSigil == null)
			return;
		
		Modifier modifier = inscribedSigil.Modifier;

		if (modifier == null)
			return;

		this.Turret.AddLocalModifier(modifier);
	}
	
	private void SetupTurretBlocks () {
		if (this.Turret == null ||
		    this.Turret.Blocks == null)
			return;
		
		foreach (Block block in this.Turret.Blocks.Values) {
			SetupTurretBlock(block);
		}
	}
	
	private void SetupTurretBlock (Block block) {
		if (block == null)
			return;

		BlockArchiveEntry blockEntry = GetBlockEntry(block);

		if (blockEntry == null)
			return;

		List<MasteryArchiveItem> masteries = blockEntry.Masteries;

		if (masteries == null)
			return;

		foreach (MasteryArchiveItem masteryItem in masteries) {
			SetupTurretBlock(block, masteryItem);
		}
	}
	
	private BlockArchiveEntry GetBlockEntry (Block block) {
		Archive archive = this.Archive;

		// Entries are looked up by the block's prefab, so all blocks built from one prefab get the
		// same masteries.
		return archive == null ? null : Archive.GetBlockEntry(block.Prefab);
	}

	private void SetupTurretBlock (Block block, MasteryArchiveItem masteryItem) {
		if (masteryItem == null)
			return;
		
		Mastery mastery = masteryItem.Mastery;

		if (mastery == null)
			return;
		
		List<Modifier> modifiers = mastery.Modifiers;

		if (modifiers == null)
			return;
		
		foreach (Modifier modifier in modifiers) {
			// Masteries that affect the block also get a context owned by and targeting the block
			// itself. This is in addition to the local modifier added for every mastery modifier.
			if (mastery.AffectBlock) {
				ModifierContext context = modifier.CreateContext();
				context.Owner = block;
				context.Target = block;
				block.AddModifierContext(context);
			}
			block.AddLocalModifier(modifier);
		}
	}
}
