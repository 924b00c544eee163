/*
 * Base MonoBehaviour for anything placed in a combat zone. It holds traits, abilities, one
 * cooldown context per ability, modifier contexts, disabled effect traits, stats and per-level
 * configs. While a zone is set, each frame ticks the cooldowns and then the modifiers.
 * BeginGameplay needs Zone and AbilityActivationCoordinator assigned first, and ability activation
 * goes through that coordinator. Most state changes are broadcast through the public events via
 * EventUtilities.Notify.
 */
using UnityEngine;
using System.Collections.Generic;

public class Actor : MonoBehaviour
{	
	public enum Trait
	{
		None,
		Block,
		Unit,
		Collectible
	}
	
	[SerializeField]
	private List<Trait> traits;
	
	public event System.Action<Actor, AbilityCooldownContext> AbilityCooldownAdded,
															  AbilityCooldownUpdated,
															  AbilityCooldownExpired,
															  AbilityCooldownCanceled; 
	public event System.Action<Actor, AbilityActivationContext> AbilityActivated,
																AbilityFinished,
																AbilityCanceled;
	public event System.Action<Actor, ModifierContext> ModifierContextAdded,
													   ModifierContextRemoved;
	public event System.Action<Actor> ModifierContextsUpdated;
	public event System.Action<Actor, AbilityEffect.Trait> DisabledTraitAdded,
														   DisabledTraitRemoved;
	public event System.Action<Actor> Dismissed,
									  GameplayBegan;
	public event System.Action<Actor, CombatGoldContext> WillGainGoldReward;
	public event System.Action<Actor, FloatLinearAttribute> WillComputeLevelUpCost;
	
	public List<Trait> Traits 
	{ 
		get { return traits; }
	}
	
	private ICombatZone zone;
	public ICombatZone Zone
	{
		get { return zone; }
		set { zone = value; }
	}
	
	/// <summary>
	/// Reads the floor from the zone, so this throws while Zone is null unless a subclass overrides
	/// it.
	/// </summary>
	public virtual int FloorIndex
	{
		get { return Zone.FloorIndex; }
	}
	
	/// <summary>
	/// Plain actors return null. Block overrides this to return itself.
	/// </summary>
	public virtual ICombatZone UnitZone
	{
		get { return null; }
	}
	
	[SerializeField]
	private List<Ability> abilities;
	public List<Ability> Abilities
	{
		get { return abilities; }
	}
	
	/// <summary>
	/// Keyed by ability, so an ability has at most one running cooldown. It is created lazily, and
	/// EndGameplay nulls it so the next access starts empty.
	/// </summary>
	private Dictionary<Ability, AbilityCooldownContext> abilityCooldownContexts;
	public Dictionary<Ability, AbilityCooldownContext> AbilityCooldownContexts
	{
		get { return abilityCooldownContexts ?? (abilityCooldownContexts = new Dictionary<Ability, AbilityCooldownContext>()); }
	}
	
	private AbilityActivationCoordinator abilityActivationCoordinator;
	public AbilityActivationCoordinator AbilityActivationCoordinator
	{
		get { return abilityActivationCoordinator; }
		set { abilityActivationCoordinator = value; }
	}
	
	private HashSet<ModifierContext> modifierContexts;
	public HashSet<ModifierContext> ModifierContexts
	{
		get { return modifierContexts ?? (modifierContexts = new HashSet<ModifierContext>()); }
	}
	
	private List<AbilityEffect.Trait> disabledEffectTraits;
	public List<AbilityEffect.Trait> DisabledEffectTraits
	{
		get { return disabledEffectTraits ?? (disabledEffectTraits = new List<AbilityEffect.Trait>()); }
	}
	
	[SerializeField]
	private GameObject statsContainer;
	public GameObject StatsContainer
	{
		get { return statsContainer; }
	}
	
	private ChildComponentList<CombatStat> stats;
	public ChildComponentList<CombatStat> Stats
	{
		get { return stats ?? (stats = new ChildComponentList<CombatStat>(StatsContainer, false)); }
	}
	
	[SerializeField]
	private GameObject levelConfigsContainer;
	public GameObject LevelConfigsContainer
	{
		get { return levelConfigsContainer; }
	}
	
	private ChildComponentList<ActorLevelConfig> levelConfigs;
	public ChildComponentList<ActorLevelConfig> LevelConfigs
	{
		get { return levelConfigs ?? (levelConfigs = new ChildComponentList<ActorLevelConfig>(LevelConfigsContainer, false)); }
	}
	
	/// <summary>
	/// Starts at 0. Only the setter below raises it, so it never goes down.
	/// </summary>
	private int level = 0;
	public int Level
	{
		get { return level; }
		// Lower or equal values are ignored. For example, going from 2 to 4 applies configs 3 and
		// 4, then calls LevelWasUpdated, while setting 1 or 2 changes nothing.
		set
		{
			if (level >= value)
				return;
			
			int previousLevel = level;
			level = value;
			ApplyLevelConfigs(previousLevel);
			LevelWasUpdated();
		}
	}

	public virtual void Update()
	{
		UpdateGameplay();
	}

	/// <summary>
	/// Nothing ticks while Zone is null, which covers the time before a zone assigns itself and
	/// after EndGameplay clears it.
	/// </summary>
	public virtual void UpdateGameplay()
	{
		if (Zone == null)
			return;
		
		UpdateAbilityCooldownContexts();
		UpdateModifierContexts();
	}

	private void UpdateAbilityCooldownContexts()
	{
		// Iterates a copy because removing a context inside the loop would change the dictionary
		// being enumerated.
		List<AbilityCooldownContext> abilityCooldownContexts = new List<AbilityCooldownContext>(AbilityCooldownContexts.Values);
		foreach (AbilityCooldownContext abilityCooldownContext in abilityCooldownContexts)
		{
			// A context whose ability is no longer in Abilities is dropped without being ticked.
			if (WasAbilityCooldownContextRemoved(abilityCooldownContext))
				continue;
			
			abilityCooldownContext.Update();
		}
	}

	private bool WasAbilityCooldownContextRemoved(AbilityCooldownContext abilityCooldownContext)
	{
		bool wasRemoved = !IsAbilityCooldownContextValid(abilityCooldownContext);
		if (wasRemoved)
			RemoveAbilityCooldownContext(abilityCooldownContext);
		
		return wasRemoved;
	}

	private void UpdateModifierContexts()
	{
		// Copied for the same reason: canceled modifiers are removed from the set during the loop.
		List<ModifierContext> modifierContexts = new List<ModifierContext>(ModifierContexts);
		foreach (ModifierContext modifierContext in modifierContexts)
		{
			if (ModifierWasCanceled(modifierContext))
				continue;
			
			UpdateModifierContext(modifierContext);
		}
		
		// Sent once per frame, after every surviving modifier has been updated.
		EventUtilities.Notify(ModifierContextsUpdated, this);
	}

	private bool ModifierWasCanceled(ModifierContext modifierContext)
	{
		// A null entry counts as canceled, but there is nothing to cancel or remove for it.
		bool wasCanceled = modifierContext == null || !modifierContext.IsValid;
		if (modifierContext != null && wasCanceled)
		{
			// CancelModification runs first, then RemoveModifierContext also calls EndModification
			// on the same context.
			modifierContext.CancelModification(this);
			RemoveModifierContext(modifierContext);
		}
		
		return wasCanceled;
	}

	private void UpdateModifierContext(ModifierContext modifierContext)
	{
		modifierContext.UpdateModification(this, Time.deltaTime);
	}

	public virtual void BeginGameplay()
	{
		if (Zone == null || AbilityActivationCoordinator == null)
			return;
		
		// Applies only the config for the current level; Level's setter applies the later ones
		// as the level climbs.
		ApplyLevelConfig(Level);
		// Stat logic starts before GameplayBegan is raised. Abilities start only after the
		// listeners have run.
		foreach (CombatStat stat in Stats)
			foreach (CombatStatLogic logic in stat.GetComponents<CombatStatLogic>())
				logic.BeginGameplay(this);
		EventUtilities.Notify(GameplayBegan, this);

		foreach (Ability ability in Abilities)
			ability.BeginGameplay(this);
	}

	/// <summary>
	/// Does nothing when the ability is null, not owned by this actor, or already cooling down.
	/// </summary>
	public void AddAbilityCooldownContext(Ability ability)
	{
		if (!IsAbilityCooldownLegal(ability))
			return;
		
		AbilityCooldownContext abilityCooldownContext = new AbilityCooldownContext();
		abilityCooldownContext.Ability = ability;
		abilityCooldownContext.Owner = this;
		AbilityCooldownContexts[ability] = abilityCooldownContext;
		
		// Listen to events
		abilityCooldownContext.DidUpdate += AbilityCooldownContextDidUpdate;
		abilityCooldownContext.DidExpire += AbilityCooldownContextDidExpire;
		abilityCooldownContext.DidCancel += AbilityCooldownContextDidCancel;
		
		EventUtilities.Notify(AbilityCooldownAdded, this, abilityCooldownContext);
	}

	/// <summary>
	/// Also serves as "not currently on cooldown", which IsAbilityActivationLegal relies on.
	/// </summary>
	public bool IsAbilityCooldownLegal(Ability ability)
	{
		return (ability != null &&
				Abilities.Contains(ability) &&
				!AbilityCooldownContexts.ContainsKey(ability));
	}

	public void AbilityCooldownContextDidUpdate(AbilityCooldownContext abilityCooldownContext)
	{
		if (!IsAbilityCooldownContextValid(abilityCooldownContext))
			return;
		
		EventUtilities.Notify(AbilityCooldownUpdated, this, abilityCooldownContext);
	}

	/// <summary>
	/// Listeners are notified while the context is still registered. Removal follows.
	/// </summary>
	public void AbilityCooldownContextDidExpire(AbilityCooldownContext abilityCooldownContext)
	{
		if (!IsAbilityCooldownContextValid(abilityCooldownContext))
			return;
		
		EventUtilities.Notify(AbilityCooldownExpired, this, abilityCooldownContext);
		RemoveAbilityCooldownContext(abilityCooldownContext);
	}

	/// <summary>
	/// A context is valid only while its ability is still one of this actor's abilities.
	/// </summary>
	private bool IsAbilityCooldownContextValid(AbilityCooldownContext abilityCooldownContext)
	{
		return abilityCooldownContext != null && Abilities.Contains(abilityCooldownContext.Ability);
	}

	/// <summary>
	/// Unhooks all three handlers so later events from this context no longer reach the actor. Then
	/// it removes the entry by its ability key.
	/// </summary>
	private void RemoveAbilityCooldownContext(AbilityCooldownContext abilityCooldownContext)
	{
		if (abilityCooldownContext == null)
			return;

		abilityCooldownContext.DidUpdate -= AbilityCooldownContextDidUpdate;
		abilityCooldownContext.DidExpire -= AbilityCooldownContextDidExpire;
		abilityCooldownContext.DidCancel -= AbilityCooldownContextDidCancel;
		AbilityCooldownContexts.Remove(abilityCooldownContext.Ability);
	}

	public void AbilityCooldownContextDidCancel(AbilityCooldownContext abilityCooldownContext)
	{
		if (!IsAbilityCooldownContextValid(abilityCooldownContext))
			return;
		
		EventUtilities.Notify(AbilityCooldownCanceled, this, abilityCooldownContext);
		RemoveAbilityCooldownContext(abilityCooldownContext);
	}
	
	/// <summary>
	/// Legal only when the ability is owned and not cooling down, none of its effects carry a
	/// disabled trait, and no running activation of this actor has a higher priority.
	/// </summary>
	public virtual bool IsAbilityActivationLegal(Ability ability)
	{
		return (IsAbilityCooldownLegal(ability) &&
				!IsAnyTraitDisabled(ability) &&
				AbilityHasPriority(ability));
	}

	public bool IsAnyTraitDisabled(Ability ability)
	{
		// With no disabled traits, the effects are not scanned at all.
		if (DisabledEffectTraits.Count > 0)
		{
			foreach (AbilityEffect effect in ability.Effects)
			{
				if (effect.HasAnyTrait(DisabledEffectTraits))
					return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Equal priority passes. For example, with an activation of priority 3 running, a new ability
	/// of priority 2 is refused, while priority 3 or higher is allowed.
	/// </summary>
	private bool AbilityHasPriority(Ability ability)
	{
		List<AbilityActivationContext> activationContexts = AbilityActivationCoordinator.GetAbilityActivationContexts(this);
		foreach (AbilityActivationContext activationContext in activationContexts)
		{
			if (activationContext.Ability.Priority > ability.Priority)
				return false;
		}
		
		return true;
	}

	/// <summary>
	/// Cancels cooldowns, then drops the dictionary and zone so UpdateGameplay stops. Modifier
	/// contexts are left in place.
	/// </summary>
	public virtual void EndGameplay()
	{
		CancelAllAbilityCooldownContexts();
		abilityCooldownContexts = null;
		zone = null;
	}

	private void CancelAllAbilityCooldownContexts()
	{
		// Iterates a copy because the cancel handlers remove entries from the dictionary.
		List<AbilityCooldownContext> abilityCooldownContexts = new List<AbilityCooldownContext>(AbilityCooldownContexts.Values);
		foreach (AbilityCooldownContext abilityCooldownContext in abilityCooldownContexts)
			abilityCooldownContext.Cancel();
	}

	/// <summary>
	/// Dereferences AbilityActivationCoordinator without a null check. The steps run in order:
	/// cancel activations (passing int.MaxValue as the priority), cancel cooldowns, remove
	/// modifiers, raise Dismissed, then leave the zone.
	/// </summary>
	public virtual void Dismiss()
	{
		AbilityActivationCoordinator.CancelAbilityActivationContexts(this, int.MaxValue);
		CancelAllAbilityCooldownContexts();
		RemoveAllModifierContexts();
		EventUtilities.Notify(Dismissed, this);
		RemoveFromZone();
	}

	private void RemoveAllModifierContexts()
	{
		HashSet<ModifierContext> modifierContexts = new HashSet<ModifierContext>(ModifierContexts);
		foreach (ModifierContext modifierContext in modifierContexts)
			RemoveModifierContext(modifierContext);
	}

	private void RemoveFromZone()
	{
		if (Zone == null)
			return;
		
		Zone.RemoveActor(this);
	}

	/// <summary>
	/// Returns false if there is no coordinator, the ability is null or not legal, or the
	/// coordinator creates no context. Listeners receive AbilityActivated before the context is
	/// added to the coordinator.
	/// </summary>
	public bool ActivateAbility(Ability ability)
	{
		if (AbilityActivationCoordinator == null || ability == null || !IsAbilityActivationLegal(ability))
			return false;
		
		AbilityActivationCoordinator.CancelAbilityActivationContexts(this, ability.Priority);
		AbilityActivationContext abilityActivationContext = AbilityActivationCoordinator.CreateActivationContext(this, ability);
	   	
		if (abilityActivationContext == null)
			return false;
				
		EventUtilities.Notify(AbilityActivated, this, abilityActivationContext);
		AbilityActivationCoordinator.AddAbilityActivationContext(abilityActivationContext);
		return true;
	}
	
	public virtual void AbilityActivationFinished(AbilityActivationContext abilityActivationContext)
	{	
		EventUtilities.Notify(AbilityFinished, this, abilityActivationContext);
	}
	
	public void AbilityActivationCanceled(AbilityActivationContext abilityActivationContext)
	{	
		EventUtilities.Notify(AbilityCanceled, this, abilityActivationContext);
	}
	
	/// <summary>
	/// Null and duplicate contexts are ignored. The context joins the set before BeginModification
	/// runs.
	/// </summary>
	public void AddModifierContext(ModifierContext modifierContext)
	{
		if (modifierContext == null || ModifierContexts.Contains(modifierContext))
			return;
				
		ModifierContexts.Add(modifierContext);
		modifierContext.BeginModification(this);
		EventUtilities.Notify(ModifierContextAdded, this, modifierContext);
	}

	/// <summary>
	/// EndModification runs while the context is still in the set. Unknown contexts are ignored.
	/// </summary>
	public void RemoveModifierContext(ModifierContext modifierContext)
	{
		if (modifierContext == null || !ModifierContexts.Contains(modifierContext))
			return;
		
		modifierContext.EndModification(this);
		ModifierContexts.Remove(modifierContext);
		EventUtilities.Notify(ModifierContextRemoved, this, modifierContext);
	}

	/// <summary>
	/// Returns the first context whose Modifier equals the argument. If several contexts match,
	/// HashSet order decides which one is returned.
	/// </summary>
	public ModifierContext GetModifierContext(Modifier modifier)
	{
		if (modifier == null)
			return null;
			
		foreach (ModifierContext modifierContext in ModifierContexts)
		{
			if (modifier.Equals(modifierContext.Modifier))
				return modifierContext;
		}

		return null;
	}
	
	public bool HasTrait(Trait requiredTrait)
	{
		return Traits.Contains(requiredTrait);
	}
	
	/// <summary>
	/// A null list means no requirement. An empty list also returns true.
	/// </summary>
	public bool HasTraits(List<Trait> requiredTraits)
	{
		if (requiredTraits == null)
			return true;
		
		foreach (Trait requiredTrait in requiredTraits)
		{
			if (!HasTrait(requiredTrait))
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// The list allows duplicates, and List.Remove takes out one occurrence, so a trait added twice
	/// stays disabled until it is removed twice.
	/// </summary>
	public void AddDisabledEffectTrait(AbilityEffect.Trait trait)
	{
		DisabledEffectTraits.Add(trait);
		// Running activations are checked against the new trait at once through the coordinator.
		CancelAbilitiesIfDisabled();
		
		EventUtilities.Notify(DisabledTraitAdded, this, trait);
	}
	
	private void CancelAbilitiesIfDisabled()
	{
		if (AbilityActivationCoordinator == null)
			return;
		
		AbilityActivationCoordinator.CancelAbilityActivationContextsIfDisabled(this);
	}

	public void RemoveDisabledEffectTrait(AbilityEffect.Trait trait)
	{
		DisabledEffectTraits.Remove(trait);
		
		EventUtilities.Notify(DisabledTraitRemoved, this, trait);
	}
	
	public CombatStat GetStat(string name)
	{
		return Stats[name];
	}
	
	/// <summary>
	/// Returns null for any index outside the configured list.
	/// </summary>
	public ActorLevelConfig GetLevelConfig(int levelIndex)
	{
		if (levelIndex < 0 || levelIndex >= LevelConfigs.Count)
			return null;
		
		return LevelConfigs[levelIndex];
	}
	
	/// <summary>
	/// Applies every level in (previousLevel, Level]. For example, previous 1 and Level 3 applies
	/// configs 2 and 3.
	/// </summary>
	public void ApplyLevelConfigs(int previousLevel)
	{
		for (int levelScope = previousLevel + 1; levelScope <= Level; ++levelScope)
			ApplyLevelConfig(levelScope);
	}

	/// <summary>
	/// Levels beyond the last config are skipped silently, so reaching them applies nothing.
	/// </summary>
	private void ApplyLevelConfig(int levelToApply)
	{
		if (levelToApply < 0 || levelToApply >= LevelConfigs.Count)
			return;
		
		ActorLevelConfig levelConfig = LevelConfigs[levelToApply];
		levelConfig.Apply(this);
	}
	
	/// <summary>
	/// Hook for subclasses, called after the configs for a level rise are applied. Block overrides
	/// it.
	/// </summary>
	public virtual void LevelWasUpdated()
	{
	}

	/// <summary>
	/// Listeners may adjust the attribute before the caller reads its CompositeValue.
	/// </summary>
	public void LevelUpCostComputationIncoming(FloatLinearAttribute levelUpCostAttribute)
	{
		EventUtilities.Notify(WillComputeLevelUpCost, this, levelUpCostAttribute);
	}
	
	public virtual void Accept(IFoundationVisitor visitor)
	{
	}

	/// <summary>
	/// Lets listeners adjust the gold context before the caller uses it.
	/// </summary>
	public void GoldRewardIncoming(CombatGoldContext context)
	{
		EventUtilities.Notify(WillGainGoldReward, this, context);
	}
}
