/*
 * Binds one Turret to three UI pieces (a resources cell, a power-up cell and a level-up container)
 * and re-raises their button presses as this controller's own events. Assigning Turret removes the
 * handlers from the previous turret and cells, passes the new turret to the cells, and then
 * subscribes again. After that, changes in gold, power-up value or block levels refresh the cells.
 * A level-up press is forwarded only when the turret can pay for it. DisableResoucesUI and
 * DisableGoldUI hide parts of the UI and drop the matching subscriptions. UIRootHeight must be set
 * before Turret, because the level-up layout size is computed from it during assignment.
 */
using System;

using UnityEngine;



public class TurretResourcesUIController : MonoBehaviour {

	[SerializeField]
	private TurretLevelUpUIContainer turretLevelUpContainer;

	[SerializeField]
	private BattlefieldResourcesUICell turretResourcesCell;

	[SerializeField]
	private BattlefieldPowerUpUICell turretPowerUpCell;

	/// <summary>
	/// Height in UI units, combined with the screen aspect ratio to size the level-up container; it
	/// is read only when Turret is assigned.
	/// </summary>
	private int uiRootHeight;
	private Turret turret;
	/// <summary>
	/// Result of the latest ControlLevelableBlocks call; it stays false until that method first
	/// runs.
	/// </summary>
	private bool areThereLevelableBlocks;

	public event Action<TurretResourcesUIController> ResourceCellPressed;
	public event Action<LevelUpUIButton> LevelUpButtonPressed;
	public event Action<BattlefieldPowerUpUICell> PowerUpButtonPressed;

	public TurretLevelUpUIContainer TurretLevelUpContainer {
		get {
			return turretLevelUpContainer;
		}
	}

	public BattlefieldResourcesUICell TurretResourcesCell {
		get {
			return turretResourcesCell;
		}
	}

	public BattlefieldPowerUpUICell TurretPowerUpCell {
		get {
			return turretPowerUpCell;
		}
	}

	public int UIRootHeight {
		get {
			return uiRootHeight;
		}
		set {
			uiRootHeight = value;
		}
	}

	public Turret Turret {
		get {
			return turret;
		}
		// The order matters: unsubscribing runs while the field still holds the old turret, so
		// handlers come off the old one. Setup runs before subscribing. If value is null, both
		// setup helpers and the subscribe step return early, so nothing is listened to and the
		// cells are not updated.
		set {
			EndListeningToTurretEvents();
			turret = value;
			SetupResourcesUI();
			BeginListeningToTurretEvents();
		}
	}

	private void SetupResourcesUI( ) {
		SetupTurretLevelUpUI(Turret);
		SetupTurretResourcesUI(Turret);
	}

	private void BeginListeningToTurretEvents( ) {
		if (Turret == null)
			return;
		Turret.GoldValueChanged += GoldValueHasChanged;
		Turret.PowerUpValueChanged += PowerUpValueHasChanged;
		Turret.BlockDidLevelUp += BlockLeveledUp;
		TurretResourcesCell.ResourcesButtonPressed += ResourcesCellWasPressed;
		TurretPowerUpCell.PowerUpButtonPressed += PowerUpButtonWasPressed;
		TurretLevelUpContainer.LevelUpButtonPressed += LevelUpButtonWasPressed;
	}

	private void EndListeningToTurretEvents( ) {
		if (Turret == null)
			return;
		Turret.GoldValueChanged -= GoldValueHasChanged;
		Turret.PowerUpValueChanged -= PowerUpValueHasChanged;
		Turret.BlockDidLevelUp -= BlockLeveledUp;
		TurretResourcesCell.ResourcesButtonPressed -= ResourcesCellWasPressed;
		TurretPowerUpCell.PowerUpButtonPressed -= PowerUpButtonWasPressed;
		TurretLevelUpContainer.LevelUpButtonPressed -= LevelUpButtonWasPressed;
	}

	/// <summary>
	/// Like EndListeningToTurretEvents, but it keeps PowerUpValueChanged and the power-up cell's
	/// press handler, so the power-up UI stays live after DisableGoldUI.
	/// </summary>
	private void EndListeningToGoldEvents( ) {
		if (Turret == null)
			return;
		Turret.GoldValueChanged -= GoldValueHasChanged;
		Turret.BlockDidLevelUp -= BlockLeveledUp;
		TurretResourcesCell.ResourcesButtonPressed -= ResourcesCellWasPressed;
		TurretLevelUpContainer.LevelUpButtonPressed -= LevelUpButtonWasPressed;
	}

	public void DisableResoucesUI( ) {
		EndListeningToTurretEvents();
		TurretResourcesCell.gameObject.SetActive(false);
		TurretPowerUpCell.gameObject.SetActive(false);
		TurretLevelUpContainer.gameObject.SetActive(false);
	}

	public void DisableGoldUI( ) {
		EndListeningToGoldEvents();
		TurretResourcesCell.gameObject.SetActive(false);
		TurretLevelUpContainer.gameObject.SetActive(false);
	}

	private void LevelUpButtonWasPressed(LevelUpUIButton button) {
		if (button == null)
			return;
		// Equal cost and gold still passes. For example, with a cost of 50 and gold of 50 the
		// press is forwarded, while with gold of 49 it is dropped.
		if (Turret.BlockLevelUpCost.GetCost(button.Block) > Turret.Gold)
			return;
		EventUtilities.Notify(LevelUpButtonPressed, button);
	}

	private void PowerUpButtonWasPressed(BattlefieldPowerUpUICell cell) {
		if (cell == null)
			return;
		EventUtilities.Notify(PowerUpButtonPressed, cell);
	}

	/// <summary>
	/// Ignores level-ups from any turret other than the bound one. When no levelable blocks remain
	/// and this object is active, it raises ResourceCellPressed itself, just as a press on the
	/// resources cell would.
	/// </summary>
	private void BlockLeveledUp(Turret turret, Block block) {
		if ((turret == null) || (turret != Turret) || (block == null))
			return;
		ControlLevelableBlocks();
		if (!areThereLevelableBlocks && gameObject.activeInHierarchy) {
			EventUtilities.Notify(ResourceCellPressed, this);
		}
	}

	private void ResourcesCellWasPressed(BattlefieldResourcesUICell cell) {
		if (cell == null)
			return;
		EventUtilities.Notify(ResourceCellPressed, this);
	}
	
	private void GoldValueHasChanged(Turret turret) {
		TurretResourcesCell.SetupUI(turret.Gold);
		// The gold display is refreshed first, then the levelable-block state and the container
		// are rechecked.
		ControlLevelableBlocks();
	}

	private void PowerUpValueHasChanged(Turret turret) {
		TurretPowerUpCell.Turret = turret;
		TurretPowerUpCell.SetupUI();
	}

	private void ControlLevelableBlocks( ) {
		// The flag goes to the resources cell's button setup, and the container is asked to redraw
		// its levelable blocks.
		areThereLevelableBlocks = (Turret.LevelableBlocks.Count != 0);
		TurretResourcesCell.SetupButton(areThereLevelableBlocks);
		TurretLevelUpContainer.ShowLevelableBlocks();
	}

	private void SetupTurretLevelUpUI(Turret turret) {
		if ((turret == null) || (TurretLevelUpContainer == null))
			return;
		TurretLevelUpContainer.SetLayoutData(CalculateUIRootSize());
		TurretLevelUpContainer.Turret = turret;
	}

	private void SetupTurretResourcesUI(Turret turret) {
		if ((turret == null) || (TurretResourcesCell == null))
			return;
		TurretResourcesCell.Turret = turret;
	}

	private Vector2 CalculateUIRootSize( ) {
		float screenAspectRatio = (float)Screen.width / (float)Screen.height;
		int height = UIRootHeight;
		// Width is floor(height × screen aspect). For example, height 720 on a 1920×1080 screen
		// gives an aspect of about 1.7778 and a width of 1280.
		int width = Mathf.FloorToInt(height * screenAspectRatio);
		Vector2 UIRootSize = new Vector2(width, height);
		return UIRootSize;
	}

	public void SwitchTurretLevelUpUIContainer( ) {
		// This uses activeInHierarchy, so a container under an inactive parent reads as inactive
		// and is set active even if it already was active.
		bool isActive = TurretLevelUpContainer.gameObject.activeInHierarchy;
		TurretLevelUpContainer.gameObject.SetActive(!isActive);
	}
}
