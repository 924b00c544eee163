/*
 * Shows a button for each ability that is on cooldown for the actors it tracks, laid out by the
 * UIGrid on this object. Actors arrive directly through AddActor, or through the ActorAdded and
 * ActorRemoved events of zones passed to AddZone. Each actor's cooldown events drive a button's
 * life: added creates a disabled button with a fill, updated refreshes the fill, and expired
 * enables it and pops it out. Cancelling or activating the ability destroys the button.
 * ButtonsForAbility is the shared index that every step consults, and presses on a registered
 * button are re-raised as AbilityButtonWasPressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UIGrid)), RequireComponent(typeof(UIWidget))]
public class AbilityUIContainer : MonoBehaviour
{
	public event Action<AbilityUIButton> AbilityButtonWasPressed;
	
	
	[SerializeField]
	AbilityUIButton abilityButtonPrefab;
	
	
	public AbilityUIButton AbilityButtonPrefab
	{
		get { return abilityButtonPrefab; }
	}
	
	
	List<Actor> actors;
	
	public List<Actor> Actors
	{
		// Created on first access so callers never get null; Zones and ButtonsForAbility follow
		// the same pattern.
		get { return actors ?? (actors = new List<Actor>()); }
	}
	
	
	List<ICombatZone> zones;
	
	public List<ICombatZone> Zones
	{
		get { return zones ?? (zones = new List<ICombatZone>()); }
	}
	
	
	/// <summary>
	/// Keyed by Ability, not by actor, so there is at most one button per ability even when several
	/// tracked actors have the same ability.
	/// </summary>
	Dictionary<Ability, AbilityUIButton> buttonsForAbility;
	
	public Dictionary<Ability, AbilityUIButton> ButtonsForAbility
	{
		get
		{
			if (buttonsForAbility == null)
				buttonsForAbility = new Dictionary<Ability, AbilityUIButton>();
			return buttonsForAbility;
		}
	}
	
	
	UIGrid grid;
	
	public UIGrid Grid
	{
		get
		{
			// RequireComponent keeps a UIGrid on this object, so the lookup finds one and the
			// result is cached after the first call.
			if (grid == null)
				grid = GetComponent<UIGrid>();
			return grid;
		}
	}
	
	
	UIWidget widget;

	public UIWidget Widget
	{
		get
		{
			if (widget == null)
				widget = GetComponent<UIWidget>();
			return widget;
		}
	}
	
	
	Color positiveColor;
	
	public Color PositiveColor
	{
		get { return positiveColor; }
		set
		{
			positiveColor = value;
			// Setting the color re-applies colors to every button that currently exists.
			SetupAbilityButtonsColors();
		}
	}
	void SetupAbilityButtonsColors()
	{
		foreach (var abilityButton in ButtonsForAbility.Values)
			SetupAbilityButtonColors(abilityButton);
	}
	void SetupAbilityButtonColors(AbilityUIButton abilityButton)
	{
	}
	
	
	public void OnDestroy()
	{
		// The lists are copied first because RemoveZone and RemoveActor remove from the lists
		// being walked, and changing a List inside foreach throws. Zones go first so their events
		// can no longer add actors while the actors are being removed.
		var zones = new List<ICombatZone>(Zones);
		foreach (var zone in zones)
			RemoveZone(zone);
		var actors = new List<Actor>(Actors);
		foreach (var actor in actors)
			RemoveActor(actor);
	}
	
	
	#region Actors
	
	public void AddActor(Actor actor)
	{
		// Ignoring duplicates keeps one subscription per actor; a second subscription would make
		// each cooldown event run twice.
		if (actor == null || Actors.Contains(actor))
			return;
		
		Actors.Add(actor);
		BeginListeningToActorEvents(actor);
	}
	void BeginListeningToActorEvents(Actor actor)
	{
		if (actor == null)
			return;
		
		actor.AbilityCooldownAdded += ActorAbilityCooldownAdded;
		actor.AbilityCooldownUpdated += ActorAbilityCooldownUpdated;
		actor.AbilityCooldownExpired += ActorAbilityCooldownExpired;
		actor.AbilityCooldownCanceled += ActorAbilityCooldownCanceled;
	}
	
	public void ActorAbilityCooldownAdded(Actor actor, AbilityCooldownContext cooldownContext)
	{
		// Skips abilities that already have a button, so only the first tracked actor to report an
		// ability gets one. Also skips abilities with no entry in BattlefieldAbilitiesUIConfig.
		if (actor == null || !Actors.Contains(actor) || cooldownContext == null || ButtonsForAbility.ContainsKey(cooldownContext.Ability) || AbilityButtonPrefab == null || gameObject == null)
			return;
		
		var abilitiesConfig = BattlefieldAbilitiesUIConfig.SharedConfig;
		var abilityConfig = abilitiesConfig.GetConfig(cooldownContext.Ability);
		if (abilityConfig == null)
			return;
		
		// NGUITools.AddChild instantiates the prefab as a child of this object, where the grid can
		// lay it out.
		var buttonObj = NGUITools.AddChild(gameObject, AbilityButtonPrefab.gameObject);
		if (buttonObj == null)
			return;

		SetupAbilityButton(buttonObj.GetComponent<AbilityUIButton>(), abilityConfig.ElementComponent, actor, cooldownContext);
	}
	
	public void ActorAbilityCooldownUpdated(Actor actor, AbilityCooldownContext cooldownContext)
	{
		if (actor == null || !Actors.Contains(actor) || cooldownContext == null || !ButtonsForAbility.ContainsKey(cooldownContext.Ability))
			return;
		
		AbilityUIButton button;
		if (!ButtonsForAbility.TryGetValue(cooldownContext.Ability, out button))
			return;
		
		SetupAbilityButtonCooldown(button, cooldownContext);
	}
	
	public void ActorAbilityCooldownExpired(Actor actor, AbilityCooldownContext cooldownContext)
	{
		if (actor == null || !Actors.Contains(actor) || cooldownContext == null || !ButtonsForAbility.ContainsKey(cooldownContext.Ability))
			return;
		
		AbilityUIButton button;
		if (!ButtonsForAbility.TryGetValue(cooldownContext.Ability, out button))
			return;
		
		// Expiry does not remove the button: it becomes pressable and stays until the ability is
		// activated or cancelled.
		button.InteractionEnabled = true;
		button.AnimatePopOut();
	}
	
	public void ActorAbilityCooldownCanceled(Actor actor, AbilityCooldownContext cooldownContext)
	{
		if (actor == null || !Actors.Contains(actor) || cooldownContext == null || !ButtonsForAbility.ContainsKey(cooldownContext.Ability))
			return;
		
		RemoveAbilityButton(ButtonsForAbility[cooldownContext.Ability]);
	}
	
	public void RemoveActor(Actor actor)
	{
		if (actor == null || !Actors.Contains(actor))
			return;
		
		// Unsubscribing first means no cooldown event can create a button for this actor while its
		// buttons are being removed.
		EndListeningToActorEvents(actor);
		RemoveAbilityButtons(actor);
		Actors.Remove(actor);
	}
	void EndListeningToActorEvents(Actor actor)
	{
		if (actor == null)
			return;

		actor.AbilityCooldownAdded -= ActorAbilityCooldownAdded;
		actor.AbilityCooldownUpdated -= ActorAbilityCooldownUpdated;
		actor.AbilityCooldownExpired -= ActorAbilityCooldownExpired;
		actor.AbilityCooldownCanceled -= ActorAbilityCooldownCanceled;
	}
	void RemoveAbilityButtons(Actor actor)
	{
		// The keys are copied because RemoveAbilityButton removes dictionary entries while the
		// dictionary is being walked.
		var abilities = new List<Ability>(ButtonsForAbility.Keys);
		foreach (var ability in abilities) {
			var button = ButtonsForAbility[ability];
			if (button.Actor.Equals(actor))
				RemoveAbilityButton(button);
		}
	}
	
	#endregion
	
	
	#region Zones and actors
	
	public void AddZone(ICombatZone zone)
	{
		if (zone == null || Zones.Contains(zone))
			return;
		
		Zones.Add(zone);
		BeginListeningToZoneEvents(zone);
	}
	void BeginListeningToZoneEvents(ICombatZone zone)
	{
		if (zone == null)
			return;
		
		zone.ActorAdded += ZoneActorAdded;
		zone.ActorRemoved += ZoneActorRemoved;
	}
	
	public void ZoneActorAdded(ICombatZone zone, Actor actor)
	{
		if (zone == null || !Zones.Contains(zone))
			return;
		
		// AddActor ignores null and already tracked actors, so an actor reported by two zones is
		// tracked once, and a removal reported by either zone drops it.
		AddActor(actor);
	}
	
	public void ZoneActorRemoved(ICombatZone zone, Actor actor)
	{
		if (zone == null || !Zones.Contains(zone))
			return;
		
		RemoveActor(actor);
	}
	
	public void RemoveZone(ICombatZone zone)
	{
		if (zone == null || !Zones.Contains(zone))
			return;
		
		// Removing a zone leaves the actors it added in place; they stay until RemoveActor is
		// called.
		EndListeningToZoneEvents(zone);
		Zones.Remove(zone);
	}
	void EndListeningToZoneEvents(ICombatZone zone)
	{
		if (zone == null)
			return;
		
		zone.ActorAdded -= ZoneActorAdded;
		zone.ActorRemoved -= ZoneActorRemoved;
	}
	
	#endregion
	
	
	#region Ability buttons
	
	void SetupAbilityButton(AbilityUIButton button, AbilityUIComponent component, Actor actor, AbilityCooldownContext cooldownContext)
	{
		if (button == null || actor == null || cooldownContext == null)
			return;
		
		// The button is registered before its sprite and cooldown are applied, so it is in
		// ButtonsForAbility even if those steps return early.
		AddAbilityButton(button, actor, cooldownContext.Ability);
		SetupAbilityButtonSprite(button, component);
		SetupAbilityButtonCooldown(button, cooldownContext);
	}
	
	void AddAbilityButton(AbilityUIButton button, Actor actor, Ability ability)
	{
		if (button == null || ability == null)
			return;
		
		button.Actor = actor;
		button.Ability = ability;
		// Buttons are square at 90% of the grid cell width, floored. For example, a cellWidth of
		// 75 gives 67.5, so the button is 67 by 67.
		int widht = Mathf.FloorToInt(Grid.cellWidth * 90 / 100f);
		button.Widget.SetDimensions(widht, widht);
		button.Pressed += AbilityButtonPressed;
		BeginListeningToButtonAbilityEvents(button, actor);
		ButtonsForAbility[ability] = button;
	}
	
	void BeginListeningToButtonAbilityEvents(AbilityUIButton button, Actor actor)
	{
		// Removing before adding keeps exactly one AbilityActivated handler per actor, even though
		// each of that actor's buttons calls this.
		actor.AbilityActivated -= AbilityWasActivated;
		actor.AbilityActivated += AbilityWasActivated;
	}
	void AbilityWasActivated(Actor actor, AbilityActivationContext activationContext)
	{
		if (ButtonsForAbility == null || actor == null || activationContext == null || !ButtonsForAbility.ContainsKey(activationContext.Ability))
			return;
		
		AbilityUIButton button;
		if (!ButtonsForAbility.TryGetValue(activationContext.Ability, out button))
			return;

		// The button is found by ability alone, so activation removes it whichever tracked actor
		// raised the event.
		RemoveAbilityButton(button);
	}
	
	void SetupAbilityButtonSprite(AbilityUIButton button, AbilityUIComponent component)
	{
		if (button == null || component == null)
			return;
		
		string spriteName = component.SpriteName;
		button.AbilitySprite = spriteName;
	}
	
	void SetupAbilityButtonCooldown(AbilityUIButton button, AbilityCooldownContext cooldownContext)
	{
		if (button == null || cooldownContext == null)
			return;
		
		SetupAbilityButtonColors(button);
		// A button on cooldown cannot be pressed; only the expired handler turns interaction back
		// on.
		button.InteractionEnabled = false;
		// The fill is 1 minus the elapsed share of Cooldown, so it starts full and shrinks as the
		// cooldown runs.
		button.FillAmount = 1 - (cooldownContext.CooldownElapsed / cooldownContext.Cooldown);
	}
	
	public void AbilityButtonPressed(AbilityUIButton abilityButton)
	{
		if (abilityButton == null || abilityButton.Actor == null || abilityButton.Ability == null || !ButtonsForAbility.ContainsKey(abilityButton.Ability))
			return;

		// Presses from buttons whose ability is no longer registered are dropped above. Otherwise
		// listeners receive the button, whose Actor and Ability identify what was pressed.
		EventUtilities.Notify(AbilityButtonWasPressed, abilityButton);
	}
	
	public void RemoveAbilityButton(AbilityUIButton abilityButton)
	{
		if (abilityButton == null || abilityButton.Ability == null || !ButtonsForAbility.ContainsKey(abilityButton.Ability))
			return;
		
		// The Pressed handler is detached and the dictionary entry removed before Destroy. The
		// grid is also told to drop the transform before the object goes away.
		abilityButton.Pressed -= AbilityButtonPressed;
		ButtonsForAbility.Remove(abilityButton.Ability);
		Grid.RemoveChild(abilityButton.transform);
		Destroy(abilityButton.gameObject);
	}
	
	#endregion
}
