/*
 * Tests the tournament room table. BuildTable assembles, inside EngineHost.Build, a cell prefab
 * whose controller points at its label and sprite, and a table with a scroll view, grid and
 * reusable cell container. Blocks makes one named Block prefab per name. Each test resets the
 * World, sets Items, calls ReloadData and runs frames before it reads Cells, then presses a cell
 * and counts the ItemPressed events.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TournamentTests
{
	/// <summary>
	/// The table is created inside the Build callback and read back through this captured local
	/// once Build returns.
	/// </summary>
	private static TournamentModeRoomTableUIController BuildTable ()
	{
		TournamentModeRoomTableUIController table = null;
		EngineHost.Build (() =>
		{
			var cell = EngineHost.Prefab (new GameObject ("Room Cell"));
			cell.AddComponent<UIWidget> ();
			var label = new GameObject ("Name").AddComponent<UILabel> ();
			var sprite = new GameObject ("Sprite").AddComponent<UISprite> ();
			// Parenting the label and sprite under the cell makes them parts of the cell prefab,
			// so the controller's fields point into it.
			label.transform.parent = cell.transform;
			sprite.transform.parent = cell.transform;
			var cellController = cell.AddComponent<TournamentModeRoomCellUIController> ().Set ("blockNameLabel", label).Set ("blockSprite", sprite);

			var tableObject = new GameObject ("Room Table");
			tableObject.AddComponent<UIScrollView> ();
			tableObject.AddComponent<UIJFGGrid> ();
			var reusableCells = new GameObject ("Reusable Cells").AddComponent<UIReusableCellContainer> ();
			table = tableObject.AddComponent<TournamentModeRoomTableUIController> ().Set ("cellPrefab", cellController).Set ("reusableCellContainer", reusableCells);
		});
		return table;
	}

	/// <summary>
	/// Each name becomes one Block prefab with that name, in order; the first test expects the cell
	/// labels to repeat these names.
	/// </summary>
	private static List<Block> Blocks (params string[] names)
	{
		var blocks = new List<Block> ();
		foreach (string name in names)
		{
			blocks.Add (EngineHost.Prefab (new GameObject (name)).AddComponent<Block> ());
		}
		return blocks;
	}

	[Fact]
	public void TableShowsOneCellPerBlockAndReportsThePressedOne ()
	{
		World.Reset ();
		TournamentModeRoomTableUIController table = BuildTable ();
		var pressed = new List<TournamentModeRoomCellUIController> ();
		table.ItemPressed += (sender, cell) => pressed.Add (cell);

		table.Items = Blocks ("Archer", "Knight", "Mage");
		table.ReloadData ();
		// Cells are read only after these two frames.
		EngineHost.RunFrames (2);
		// Index 1 is "Knight", so exactly that cell should be reported, and SelectedIndex should
		// become 1.
		table.Cells[1].OnItemPressed ();

		Assert.Equal (new[] { "Archer", "Knight", "Mage" }, table.Cells.Components.ConvertAll (c => c.BlockNameLabel.text));
		Assert.Equal (new[] { table.Cells[1] }, pressed);
		Assert.Equal (1, table.SelectedIndex);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ReloadWhileHiddenStillReportsAPressOnce ()
	{
		World.Reset ();
		TournamentModeRoomTableUIController table = BuildTable ();
		int presses = 0;
		table.ItemPressed += (sender, cell) => presses++;
		table.Items = Blocks ("Archer", "Knight");
		table.ReloadData ();
		EngineHost.RunFrames (2);

		// The second reload runs while the table is inactive. A single press afterwards must still
		// be counted once, not once per reload.
		table.gameObject.SetActive (false);
		table.ReloadData ();
		EngineHost.RunFrames (2);
		table.gameObject.SetActive (true);
		table.Cells[0].OnItemPressed ();

		Assert.Equal (1, presses);
	}
}
