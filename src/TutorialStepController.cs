/*
 * Runs one tutorial step in two phases, each gated by a StepHandler. Assigning StepUIController
 * starts the begin handler. When that handler completes, the step can slow game time and show a
 * background collider, then gives both turrets' combat actors temporary modifiers, shows its UI,
 * raises StepStarted and starts the completion handler. When the completion handler finishes, the
 * temporary effects are undone, permanent zone modifiers are added to chosen turrets, the UI is
 * hidden and StepCompleted is raised. SkipToStep tears the step down from either phase and raises
 * SkipSteps instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialStepController : MonoBehaviour
{
	[SerializeField] private StepHandler beginHandler;
	[SerializeField] private StepHandler completionHandler;

	[SerializeField] private bool pauseGameWhileStepIsActive;

	[SerializeField] private bool activateBackgroundColliderWhileStepIsActive;

	[SerializeField] private List<Modifier>          tempModifiers;

	[SerializeField] private List<TurretBaseModifier> turretBaseModifiers;

	/// <summary>
	/// Records every temporary context this step has added, so that only those are removed later;
	/// the list is created lazily when null.
	/// </summary>
	[SerializeField] private List<ModifierContext> modifiersContexts;

	private GameplayController         gameplayController;
	private BattlefieldUIController    uiController;
	
	private BlockSelectionUIController blockSelectionUIController;
	private ArchiveBlocksUIPageController archiveBlocksUIPageController;
	private ArchiveMasteriesUIPageController archiveMasteriesUIPageController;
	private ArchiveSigilsUIPageController archiveSigilsUIPageController;
	private IconLabelDropDownUIController dropDownUIController;
	 
	private TutorialUIController       tutorialUIController;
	private TutorialStepUIController   stepUIController;

	#region Events
	public event System.Action<TutorialStepController> StepStarted;
	public event System.Action<TutorialStepController> StepCompleted;
	public event System.Action<TutorialStepController, int> SkipSteps;
	#endregion

	#region Properties
	public StepHandler BeginHandler
	{
		get
		{
			return beginHandler;
		}
	}

	public StepHandler CompletionHandler
	{
		get
		{
			return completionHandler;
		}
	}

	public bool PauseGameWhileStepIsActive
	{
		get
		{
			return pauseGameWhileStepIsActive;
		}
	}

	public bool ActivateBackgroundColliderWhileStepIsActive
	{
		get
		{
			return activateBackgroundColliderWhileStepIsActive;
		}
	}

	public List<Modifier> TempModifiers
	{
		get
		{
			return tempModifiers;
		}
	}

	public List<TurretBaseModifier> TurretBaseModifiers
	{
		get
		{
			return turretBaseModifiers;
		}
	}

	public List<ModifierContext> ModifiersContexts
	{
		get
		{
			return modifiersContexts ?? (modifiersContexts = new List<ModifierContext>());
		}
	}

	public GameplayController GameplayController
	{
		get
		{
			return gameplayController;
		}
		set
		{
			gameplayController = value;
		}
	}

	public Turret PlayerTurret
	{
		get
		{
			if (GameplayController == null)
			{
				return null;
			}
			return GameplayController.GetLocalPlayerTurret();
		}
	}

	public Turret EnemyTurret
	{
		get
		{
			if (GameplayController == null)
			{
				return null;
			}
			// The enemy is resolved relative to the local player's turret.
			return GameplayController.GetEnemyTurret(PlayerTurret);
		}
	}

	public NeutralZone NeutralZone
	{
		get
		{
			// Only the first neutral zone is used; an empty or absent list yields null.
			if (GameplayController.NeutralZones == null ||
				GameplayController.NeutralZones.Count <= 0)
			{
				return null;
			}
			return GameplayController.NeutralZones[0];
		}
	}

	public BattlefieldUIController UIController
	{
		get
		{
			return uiController;
		}
		set
		{
			uiController = value;
		}
	}
	
	public BlockSelectionUIController BlockSelectionUIController
	{
		set
		{
			blockSelectionUIController = value;
		}
		get
		{
			return blockSelectionUIController;
		}
	}

	public ArchiveBlocksUIPageController ArchiveBlocksUIPageController
	{
		set
		{
			archiveBlocksUIPageController = value;
		}
		get
		{
			return archiveBlocksUIPageController;
		}
	}

	public ArchiveMasteriesUIPageController ArchiveMasteriesUIPageController
	{
		set
		{
			archiveMasteriesUIPageController = value;
		}
		get
		{
			return archiveMasteriesUIPageController;
		}
	}

	public ArchiveSigilsUIPageController ArchiveSigilsUIPageController
	{
		set
		{
			archiveSigilsUIPageController = value;
		}
		get
		{
			return archiveSigilsUIPageController;
		}
	}

	public IconLabelDropDownUIController DropDownUIController
	{
		set
		{
			dropDownUIController = value;
		}
		get
		{
			return dropDownUIController;
		}
	}

	public TutorialUIController TutorialUIController
	{
		get
		{
			return tutorialUIController;
		}
		set
		{
			tutorialUIController = value;
		}
	}
	
	public TutorialStepUIController StepUIController
	{
		get
		{
			return stepUIController;
		}
		set
		{
			stepUIController = value;
			// Setting the UI controller is what starts the step. Handlers read the other
			// controller references only when their delayed StartHandler runs.
			StartBeginHandler();
		}
	}
	#endregion

	#region Private Methods
	private void StartBeginHandler()
	{
		// Without a begin handler or a UI controller, the step never starts.
		if (BeginHandler == null ||
		    StepUIController == null)
		{
			return;
		}
		BeginHandler.HandlerCompleted += BeginHandlerCompleted;
		// Assigning the handler's StepController schedules it, so the subscription is made just
		// before.
		BeginHandler.StepController = this;
	}

	private void BeginHandlerCompleted(StepHandler beginHandler)
	{
		if (beginHandler != BeginHandler)
		{
			return;
		}
		if (PauseGameWhileStepIsActive)
		{
			// Game time is slowed to one ten-thousandth of normal rather than stopped; it is set
			// back to 1 on completion or skip.
			Time.timeScale = 1.0e-4f;
		}
		if (ActivateBackgroundColliderWhileStepIsActive)
		{
			TutorialUIController.UIRoot.Background.gameObject.SetActive(true);
		}
		if (PlayerTurret != null)
		{
			foreach (CombatActor combatActor in PlayerTurret.GetCombatActors())
			{
				foreach (Modifier tempModifier in TempModifiers)
				{
					// Each template modifier yields a separate context per actor, owned by and
					// targeting that actor. For example, 2 modifiers and 3 actors on each turret
					// give 12 contexts, all recorded in ModifiersContexts.
					ModifierContext modifierContext = tempModifier.CreateContext();
					modifierContext.Owner = combatActor;
					modifierContext.Target = combatActor;
					ModifiersContexts.Add(modifierContext);
					combatActor.AddModifierContext(modifierContext);
				}
			}
		}
		if (EnemyTurret != null)
		{
			foreach (CombatActor combatActor in EnemyTurret.GetCombatActors())
			{
				foreach (Modifier tempModifier in TempModifiers)
				{
					ModifierContext modifierContext = tempModifier.CreateContext();
					modifierContext.Owner = combatActor;
					modifierContext.Target = combatActor;
					ModifiersContexts.Add(modifierContext);
					combatActor.AddModifierContext(modifierContext);
				}
			}
		}
		StepUIController.IsActive = true;
		// Unsubscribing before notifying keeps a later completion of the same handler from
		// starting the step again.
		BeginHandler.HandlerCompleted -= BeginHandlerCompleted;
		this.Notify(StepStarted);

		// With no completion handler, this class never raises StepCompleted, and only SkipToStep
		// ends the step.
		StartCompletionHandler();
	}

	private void StartCompletionHandler()
	{
		if (CompletionHandler == null)
		{
			return;
		}
		CompletionHandler.HandlerCompleted += CompletionHandlerCompleted;
		CompletionHandler.StepController = this;
	}
	
	private void CompletionHandlerCompleted(StepHandler completionHandler)
	{
		if (completionHandler != CompletionHandler)
		{
			return;
		}
		if (PauseGameWhileStepIsActive)
		{
			Time.timeScale = 1;
		}
		if (ActivateBackgroundColliderWhileStepIsActive)
		{
			TutorialUIController.UIRoot.Background.gameObject.SetActive(false);
		}
		RemoveTempModifierContexts(PlayerTurret);
		RemoveTempModifierContexts(EnemyTurret);
		// Unlike the temporary contexts, these zone modifiers go to the turret at the given index,
		// are skipped when that turret is null, and are not removed by this class.
		foreach (TurretBaseModifier turretBaseModifier in TurretBaseModifiers)
		{
			var  turretToActOn = gameplayController.GetTurret(turretBaseModifier.TurretIndexToWhichApplyModifiers);
			if (turretToActOn != null)
			{
				foreach (Modifier modifier in turretBaseModifier.MatchModifiers)
				{
					turretToActOn.AddZoneModifier(modifier);
				}
			}
		}
		CompletionHandler.HandlerCompleted -= CompletionHandlerCompleted;

		Dismiss();
	}

	private void Dismiss()
	{
		StepUIController.IsActive = false;
		this.Notify(StepCompleted);
	}

	public void SkipToStep(int stepNumber)
	{
		// Unsubscribes from both handlers so neither phase can continue after the skip, then
		// undoes the same temporary effects as normal completion. Permanent turret modifiers are
		// not applied.
		BeginHandler.HandlerCompleted -= BeginHandlerCompleted;
		if (CompletionHandler != null)
		{
			CompletionHandler.HandlerCompleted -= CompletionHandlerCompleted;
		}
		if (PauseGameWhileStepIsActive)
		{
			Time.timeScale = 1;
		}
		RemoveTempModifierContexts(PlayerTurret);
		RemoveTempModifierContexts(EnemyTurret);
		if (ActivateBackgroundColliderWhileStepIsActive)
		{
			TutorialUIController.UIRoot.Background.gameObject.SetActive(false);
		}
		StepUIController.IsActive = false;
		// The target step number is passed on unchanged to SkipSteps listeners.
		this.Notify(SkipSteps, stepNumber);
	}

	private void RemoveTempModifierContexts(Turret turret)
	{
		if (turret == null)
		{
			return;
		}
		foreach (CombatActor combatActor in turret.GetCombatActors())
		{
			// Iterates over a copy because matching contexts are removed from ModifiersContexts
			// inside the loop. Contexts not found on this turret's actors stay recorded.
			foreach (ModifierContext context in new List<ModifierContext>(ModifiersContexts))
			{
				if (combatActor.ModifierContexts.Contains(context))
				{
					combatActor.RemoveModifierContext(context);
					ModifiersContexts.Remove(context);
				}
			}
		}
	}
	#endregion
}
