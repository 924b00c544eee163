/*
 * Fills a featured store area with a single block instantiated from Config.Prefab. SetupQuarter
 * removes handlers, destroys the existing blocks and creates the new one. It then sizes the block
 * to this object's UIWidget, hands it Items and subscribes to its presses, so a press is re-raised
 * through Pressed. Config and Items must be set before SetupQuarter is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class UIStoreFeaturedQuarterController : MonoBehaviour {

	private StoreFeaturedLayoutUIConfig config;
	private List<StoreItemConfig> items;

	private ChildComponentList<StoreFeaturedUIBlockController> blocks;

	public event Action<StoreItemConfig> Pressed;

	public StoreFeaturedLayoutUIConfig Config {
		get {
			return config;
		}
		set {
			config = value;
		}
	}

	public List<StoreItemConfig> Items {
		get {
			return items;
		}
		set {
			items = value;
		}
	}

	protected ChildComponentList<StoreFeaturedUIBlockController> Blocks {
		get {
			// A fresh child list is built on every read, so each loop sees the children present at
			// that moment.
			blocks = new ChildComponentList<StoreFeaturedUIBlockController>(gameObject, true);
			return blocks;
		}
	}

	public void SetupQuarter( ) {
		EndListeningToBlocksEvents();
		foreach (StoreFeaturedUIBlockController currentFeaturedBlock in Blocks) {
			// Detaching before the deferred Destroy keeps old blocks out of the list read by
			// BeginListeningToBlocksEvents, so only the new block gets a handler.
			currentFeaturedBlock.transform.parent = null;
			Destroy(currentFeaturedBlock.gameObject);
		}
		Blocks.SetNeedsRefresh();
		StoreFeaturedUIBlockController featuredBlockPrefab = Config.Prefab;
		GameObject blocksChildGameObject = NGUITools.AddChild(gameObject, featuredBlockPrefab.gameObject);
		blocksChildGameObject.name = "Block";
		StoreFeaturedUIBlockController blockController = blocksChildGameObject.GetComponent<StoreFeaturedUIBlockController>();
		// If the prefab lacks the block component, the instance stays as a child but nothing is
		// set up or subscribed.
		if (blockController == null)
			return;
		SetupBlockSize(blocksChildGameObject);
		blockController.Items = Items;
		blockController.SetupBlock();
		BeginListeningToBlocksEvents();
	}

	private void SetupBlockSize(GameObject childGameObject) {
		if (childGameObject == null)
			return;
		UIWidget thisWidget = gameObject.GetComponent<UIWidget>();
		thisWidget.Update();
		int quarterHeight = thisWidget.height;
		int quarterWidth = thisWidget.width;
		UIWidget blockWidget = childGameObject.GetComponent<UIWidget>();
		// The block takes exactly the width and height of this object's widget.
		blockWidget.SetDimensions(quarterWidth, quarterHeight);
	}

	private void BeginListeningToBlocksEvents( ) {
		foreach (StoreFeaturedUIBlockController blockController in Blocks) {
			blockController.Pressed += ElementWasPressed;
		}
	}

	private void EndListeningToBlocksEvents( ) {
		foreach (StoreFeaturedUIBlockController blockController in Blocks) {
			blockController.Pressed -= ElementWasPressed;
		}
	}

	//INTERFACE

	public void ElementWasPressed(StoreItemConfig item) {
		EventUtilities.Notify(Pressed, item);
	}
}
