/*
 * Builds one LevelUpUIButton per block of a Turret in a UIGrid, keyed by block in LevelUpButtons.
 * Setting Turret tears down the old buttons and subscriptions. Each block in SortedBlocks then
 * gets a button sized to 90% of a grid cell and set up with that block's level-up cost, after
 * which the grid is sorted. ShowLevelableBlocks activates the inner button only for blocks in
 * Turret.LevelableBlocks. Button presses are re-raised as LevelUpButtonPressed, and a block put
 * out of combat loses its button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Telvidor;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(UIGrid))]
public class TurretLevelUpUIContainer : MonoBehaviour
{
	public event Action<LevelUpUIButton> LevelUpButtonPressed;
	[SerializeField]
	private LevelUpUIButton levelUpButtonPrefab;

	public LevelUpUIButton LevelUpButtonPrefab { get { return levelUpButtonPrefab; } }

	private TweenAlpha tweenAlpha;
	public TweenAlpha TweenAlpha { get { return GetComponent<TweenAlpha>(); } }

	private TweenScale tweenScale;
	public TweenScale TweenScale { get { return GetComponent<TweenScale>(); } }

	private Turret turret;
	public Turret Turret { get { return turret; } set
	{
		TeardownUI();

		turret = value;

		SetupUI();
	} }

	private UIGrid grid;
	public UIGrid Grid
	{
		get
		{
			if (grid == null)
			{
				grid = GetComponent<UIGrid>();
			}

			return grid;
		}
	}

	private UIWidget widget;
	public UIWidget Widget
	{
		get
		{
			if (widget == null)
			{
				widget = GetComponent<UIWidget>();
			}

			return widget;
		}
	}

	private Dictionary<Block, LevelUpUIButton> levelUpButtons;
	public Dictionary<Block, LevelUpUIButton> LevelUpButtons { get
	{
		return levelUpButtons ?? (levelUpButtons = new Dictionary<Block, LevelUpUIButton>());
	} }

	public void OnEnable()
	{
		Grid.Reposition();

		TweenAlpha.ResetToBeginning();
		TweenAlpha.PlayForward();

		TweenScale.ResetToBeginning();
		TweenScale.PlayForward();
	}

	/// <summary>
	/// All integer steps here: 1920 wide gives 1080, then 95040/100 = 950, then 190 per cell. With
	/// a height of 1080 the anchor is floor(130/2.3) = 56, lower than the ability container's 65.
	/// </summary>
	public void SetLayoutData(Vector2 rootDimension)
	{
		int wantedWidth = Mathf.FloorToInt(rootDimension.x / 16 * 9);

		// take 88% of the wanted width
		int wantedHeight = Mathf.FloorToInt(wantedWidth * 88 / 100);

		// there are 5 cells rendered
		int wantedCellSide = Mathf.FloorToInt(wantedHeight / 5);

		Grid.cellHeight = wantedCellSide;
		Grid.cellWidth = wantedCellSide;


		int wantedBottomAnchor = Mathf.FloorToInt((rootDimension.y - wantedHeight) / 2.3f);

		Widget.bottomAnchor.absolute = wantedBottomAnchor;
	}

	public void TeardownUI()
	{

		// The key list is copied because DestroyButton removes entries from LevelUpButtons inside
		// the loop, and enumerating Keys directly would fail.
		foreach (var block in LevelUpButtons.Keys.ToList())
		{
			EndListeningToBlockEvents(block);

			var levelUpButton = LevelUpButtons[block];

			if (levelUpButton != null)
			{
				levelUpButton.transform.parent = null;
				DestroyButton(levelUpButton);
			}
		}

		LevelUpButtons.Clear();

		Grid.GetChildList().Clear();
	}

	/// <summary>
	/// Removal uses the button's own Block, so Block must have been set on the button, which
	/// happens in SetupLevelUpButton.
	/// </summary>
	public void DestroyButton(LevelUpUIButton levelUpUIButton)
	{
		EndListeningToButtonEvents(levelUpUIButton);

		Destroy(levelUpUIButton.gameObject);
		LevelUpButtons.Remove(levelUpUIButton.Block);
	}

	public void SetupUI()
	{
		if (Turret == null)
		{
			return;
		}

		foreach (var block in Turret.SortedBlocks)
		{
			SetupBlockLevelUpUI(block);
		}

		// The sort is installed after all buttons exist, and Reposition applies it at once.
		Grid.onCustomSort = CompareBlockFloors;
		Grid.Reposition();
	}

	int CompareBlockFloors(Transform transformA, Transform transformB)
	{
		if (transformA == transformB || transformA == null || transformB == null)
		{
			return 0;
		}

		LevelUpUIButton buttonA, buttonB;

		if (!transformA.TryGetComponent(out buttonA) || !transformB.TryGetComponent(out buttonB))
		{
			return 0;
		}

		var blockA = buttonA.Block;
		var blockB = buttonB.Block;

		if (blockA == null || blockB == null)
		{
			return 0;
		}

		// As in the ability container, an earlier index in SortedBlocks returns 1, which reverses
		// the order.
		int indexA = Turret.SortedBlocks.IndexOf(blockA);
		int indexB = Turret.SortedBlocks.IndexOf(blockB);

		return indexA < indexB ? 1 : -1;
	}


	private void SetupBlockLevelUpUI(Block block)
	{
		if (block == null || LevelUpButtonPrefab == null)
		{
			return;
		}

		var newEntry = NGUITools.AddChild(gameObject, LevelUpButtonPrefab.gameObject);

		if (newEntry == null)
		{
			return;
		}

		var nextId = LevelUpButtons.Count;
		newEntry.name = nextId + " " + LevelUpButtonPrefab.name;
		newEntry.transform.parent = gameObject.transform;

		var levelUpButton = newEntry.GetComponent<LevelUpUIButton>();

		SetupLevelUpButton(levelUpButton, block);
	}

	private void SetupLevelUpButton(LevelUpUIButton levelUpButton, Block block)
	{
		if (levelUpButton == null || block == null)
		{
			return;
		}
		
		BeginListeningToBlockEvents(block);

		// Buttons fill 90% of a cell; for example, a cell width of 190 gives 171.
		int dimensionWant = Mathf.FloorToInt((Grid.cellWidth * 90) / 100);

		// The button is registered and subscribed before its Block is set; Block is what
		// DestroyButton and CompareBlockFloors read back.
		LevelUpButtons[block] = levelUpButton;
		BeginListeningToButtonEvents(levelUpButton);
		LevelUpButtons[block].Widget.SetDimensions(dimensionWant, dimensionWant);
		LevelUpButtons[block].Block = block;
		// Turret.BlockLevelUpCost supplies the cost shown on the new button.
		LevelUpButtons[block].SetupUI(Turret.BlockLevelUpCost.GetCost(block));
	}

	private void RemoveLevelUpButton(Block block)
	{
		if (block == null || !LevelUpButtons.TryGetValue(block, out var levelUpButton))
		{
			return;
		}

		// The button is detached and unregistered before Reposition, because Destroy only takes
		// effect at the end of the frame.
		levelUpButton.transform.parent = null;
		LevelUpButtons.Remove(block);

		Grid.Reposition();
		Destroy(levelUpButton.gameObject);
	}

	public void ShowLevelableBlocks()
	{
		foreach (var block in LevelUpButtons.Keys)
		{
			// Requires Turret to be set; every tracked block is refreshed, and its button is shown
			// or hidden.
			SetButtonState(block, Turret.LevelableBlocks.Contains(block));
		}
	}

	private void SetButtonState(Block block, bool isActive)
	{
		if (block == null || !LevelUpButtons.TryGetValue(block, out var levelUpButton))
		{
			return;
		}

		levelUpButton.Button.gameObject.SetActive(isActive);
		// The cost is refreshed even when the button is hidden.
		levelUpButton.SetupUI(Turret.BlockLevelUpCost.GetCost(block));
	}

	private void BeginListeningToBlockEvents(Block block)
	{
		if (block == null)
		{
			return;
		}

		block.PutOutOfCombat += this.BlockPutOutOfCombat;
	}

	private void BeginListeningToButtonEvents(LevelUpUIButton button)
	{
		if (button == null)
		{
			return;
		}

		button.Pressed += LevelUpButtonWasPressed;
	}

	private void EndListeningToButtonEvents(LevelUpUIButton button)
	{
		if (button == null)
		{
			return;
		}

		button.Pressed -= LevelUpButtonWasPressed;
	}

	void LevelUpButtonWasPressed(LevelUpUIButton button)
	{
		EventUtilities.Notify(LevelUpButtonPressed, button);
	}

	public void BlockPutOutOfCombat(CombatActor blockActor, CombatActor instigator)
	{
		// A non-Block actor becomes null here, and both helpers then return at once.
		var block = blockActor as Block;

		EndListeningToBlockEvents(block);
		RemoveLevelUpButton(block);
	}

	private void EndListeningToBlockEvents(Block block)
	{
		if (block == null)
		{
			return;
		}

		block.PutOutOfCombat -= this.BlockPutOutOfCombat;
	}
}
