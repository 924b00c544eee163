/*
 * Builds one AbilityUIContainer per block of a Turret and lays them out in a UIGrid. Assigning
 * Turret first tears down every existing container and its subscriptions. It then creates a
 * container from the prefab for each block in SortedBlocks and stores it in AbilityContainers,
 * keyed by block. Each container gets the grid's cell size and PositiveColor, and this class
 * listens to both the container and the block. Container presses are re-raised as
 * AbilityButtonWasPressed, and a block put out of combat loses its container. The cell size is
 * copied only when a container is created, so a later SetLayoutData call does not resize existing
 * containers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Telvidor;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(UIGrid))]
public class TurretAbilityUIContainer : MonoBehaviour
{
	public event Action<AbilityUIButton> AbilityButtonWasPressed;
	[SerializeField]
	private AbilityUIContainer abilityContainerPrefab;

	public AbilityUIContainer AbilityContainerPrefab { get { return abilityContainerPrefab; } }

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

	private Dictionary<Block, AbilityUIContainer> abilityContainers;
	public Dictionary<Block, AbilityUIContainer> AbilityContainers { get
	{
		// Created lazily on first access, so TeardownUI can run before any setup.
		return abilityContainers ?? (abilityContainers = new Dictionary<Block, AbilityUIContainer>());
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

	private Color positiveColor;

	public Color PositiveColor { get { return positiveColor; } set
	{
		// Pushes the colour into existing containers; containers created later receive it in
		// SetupAbilityContainer.
		positiveColor = value;

		SetupAbilityContainersColors();
	} }

	private void SetupAbilityContainersColors()
	{
		foreach (var abilityContainer in AbilityContainers.Values)
		{
			SetupAbilityContainerColors(abilityContainer);
		}
	}

	private void SetupAbilityContainerColors(AbilityUIContainer abilityContainer)
	{
		if (abilityContainer == null)
		{
			return;
		}

		abilityContainer.PositiveColor = PositiveColor;
	}

	public void OnEnable()
	{
		Grid.Reposition();

		TweenAlpha.ResetToBeginning();
		TweenAlpha.PlayForward();

		TweenScale.ResetToBeginning();
		TweenScale.PlayForward();
	}

	/// <summary>
	/// Example with a root of 1920x1080: width 1920/16*9 = 1080, height floor(1080*0.88) = 950,
	/// cell side 950/5 = 190 (integer division), bottom anchor (1080-950)/2 = 65.
	/// </summary>
	public void SetLayoutData(Vector2 rootDimension)
	{
		int wantedWidth = Mathf.FloorToInt(rootDimension.x / 16 * 9);

		// take 88% of the wanted width
		int wantedHeight = Mathf.FloorToInt(wantedWidth * 88f / 100f);

		// there are 5 cells rendered
		int wantedCellSide = Mathf.FloorToInt(wantedHeight / 5);

		Grid.cellHeight = wantedCellSide;
		Grid.cellWidth = wantedCellSide;

		int wantedBottomAnchor = Mathf.FloorToInt((rootDimension.y - wantedHeight) / 2);

		Widget.bottomAnchor.absolute = wantedBottomAnchor;
	}

	public void TeardownUI()
	{
		foreach (var block in AbilityContainers.Keys)
		{
			EndListeningToBlockEvents(block);

			var abilityContainer = AbilityContainers[block];

			if (abilityContainer != null)
			{
				EndListeningToContainerEvents(abilityContainer);

				// Detached before Destroy because Unity destroys objects at the end of the frame,
				// and until then the object would still be a grid child.
				abilityContainer.transform.parent = null;
				Destroy(abilityContainer.gameObject);
			}
		}

		AbilityContainers.Clear();

		Grid.GetChildList().Clear();
	}

	private void EndListeningToContainerEvents(AbilityUIContainer abilityContainer)
	{
		abilityContainer.AbilityButtonWasPressed -= AbilityButtonPressed;
	}

	private void BeginListeningToContainerEvents(AbilityUIContainer abilityContainer)
	{
		abilityContainer.AbilityButtonWasPressed += AbilityButtonPressed;
	}

	void AbilityButtonPressed(AbilityUIButton abilityButton)
	{
		EventUtilities.Notify(AbilityButtonWasPressed, abilityButton);
	}

	public void SetupUI()
	{
		if (Turret == null)
		{
			return;
		}

		// Installs CompareBlockFloors as the grid's custom comparison before the containers are
		// added.
		Grid.onCustomSort = CompareBlockFloors;

		foreach (var block in Turret.SortedBlocks)
		{
			SetupBlockAbilityUI(block);
		}
	}

	/// <summary>
	/// Returns 1 when A comes earlier in SortedBlocks, so the order is reversed. For example,
	/// indexes 0 and 2 give 1, which places A after B. Missing components or blocks compare as 0.
	/// </summary>
	int CompareBlockFloors(Transform transformA, Transform transformB)
	{
		if (transformA == transformB || transformA == null || transformB == null)
		{
			return 0;
		}

		AbilityUIContainer containerA, containerB;

		if (!transformA.TryGetComponent(out containerA) || !transformB.TryGetComponent(out containerB))
		{
			return 0;
		}

		var blockA = GetBlock(containerA);
		var blockB = GetBlock(containerB);

		if (blockA == null || blockB == null)
		{
			return 0;
		}

		int indexA = Turret.SortedBlocks.IndexOf(blockA);
		int indexB = Turret.SortedBlocks.IndexOf(blockB);

		return indexA < indexB ? 1 : -1;
	}

	Block GetBlock(AbilityUIContainer abilityContainer)
	{
		if (abilityContainer == null)
		{
			return null;
		}

		// Reverse lookup from container to block; the first key found is used, and null is
		// returned if there is none.
		var blocks = AbilityContainers.GetKeysForValue(abilityContainer);

		if (blocks == null)
		{
			return null;
		}

		foreach (var block in blocks)
		{
			return block;
		}

		return null;
	}

	private void SetupBlockAbilityUI(Block block)
	{
		if (block == null || AbilityContainerPrefab == null)
		{
			return;
		}

		var newEntry = NGUITools.AddChild(gameObject, AbilityContainerPrefab.gameObject);

		if (newEntry == null)
		{
			return;
		}

		// Names carry the current count, so the third container is named "2 " plus the prefab
		// name; after removals a number can repeat.
		var nextId = AbilityContainers.Count;
		newEntry.name = nextId + " " + AbilityContainerPrefab.name;

		var abilityContainer = newEntry.GetComponent<AbilityUIContainer>();

		SetupAbilityContainer(abilityContainer, block);
	}

	private void SetupAbilityContainer(AbilityUIContainer abilityContainer, Block block)
	{
		if (abilityContainer == null || block == null)
		{
			return;
		}

		BeginListeningToBlockEvents(block);

		SetupAbilityContainerColors(abilityContainer);

		abilityContainer.AddActor(block);

		abilityContainer.AddZone(block);

		abilityContainer.Grid.cellWidth = Grid.cellWidth;
		abilityContainer.Grid.cellHeight = Grid.cellHeight;

		// Keyed by block, so a block that appears twice replaces its earlier entry, and that
		// earlier container is no longer tracked.
		AbilityContainers[block] = abilityContainer;

		BeginListeningToContainerEvents(abilityContainer);
	}

	private void RemoveAbilityContainer(Block block)
	{
		if (block == null || !AbilityContainers.TryGetValue(block, out var abilityContainer))
		{
			return;
		}

		// The container is detached and unregistered before Reposition, so the grid lays out
		// without it even though Destroy is deferred.
		abilityContainer.transform.parent = null;
		AbilityContainers.Remove(block);

		Grid.Reposition();
		Destroy(abilityContainer.gameObject);
	}

	private void BeginListeningToBlockEvents(Block block)
	{
		if (block == null)
		{
			return;
		}

		block.PutOutOfCombat += this.BlockPutOutOfCombat;
	}

	public void BlockPutOutOfCombat(CombatActor blockActor, CombatActor instigator)
	{
		// A non-Block actor becomes null here, and both helpers then return at once.
		var block = blockActor as Block;

		EndListeningToBlockEvents(block);
		RemoveAbilityContainer(block);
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
