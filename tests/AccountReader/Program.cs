/*
 * Reads the saved state in a fresh process and writes it to standard output, one labelled line per
 * fact. The order of the lines is fixed, and AccountTests compares them line by line. The exit
 * code is the number of exceptions that EngineHost recorded.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// A new launch of the game on the saved files (UNITY_PLAYERPREFS_DIR): builds the menu singletons
/// and the catalog, reads the account and the options through their controllers and prints them.
/// </summary>
public static class Program
{
	public static int Main ()
	{
		MenuScene.Launch ();
		PlayerAccount account = PlayerAccountController.SharedController.Account;
		Archive archive = account.Archive;
		Console.WriteLine ("level " + account.Level);
		Console.WriteLine ("valor " + archive.ValorPoints);
		foreach (BlockArchiveEntry block in archive.BlockEntryList)
		{
			Console.WriteLine ("block " + block.BlockItem.Identifier + " unlocked " + block.Unlocked + " mastery " + block.MasteryLevel
				+ " " + string.Join (",", block.Masteries.Select (m => m.Identifier)));
		}
		// An empty inscription slot prints as "-", so the number of slots and each sigil's
		// position stay visible, as in "sigil_1,-,-".
		Console.WriteLine ("inscribed " + string.Join (",", archive.SigilSession.InscribedSigils.Select (s => s == null ? "-" : s.name)));
		foreach (SigilArchiveEntry sigil in archive.SigilSession.SigilEntryList)
		{
			Console.WriteLine ("sigil " + sigil.SigilItem.Identifier + " count " + sigil.Count);
		}
		foreach (StoryMissionEntry mission in account.StoryMissionEntryList)
		{
			Console.WriteLine ("mission " + mission.StoryMissionItem.Identifier + " unlocked " + mission.Unlocked + " completed " + mission.Completed);
		}
		// Sorting on the key makes the line independent of the order in which the collection
		// enumerates its pairs.
		Console.WriteLine ("completed " + string.Join (",", account.CompletedMatches.OrderBy (p => p.Key).Select (p => p.Key + "=" + p.Value)));
		Console.WriteLine ("won " + string.Join (",", account.WonMatches.OrderBy (p => p.Key).Select (p => p.Key + "=" + p.Value)));
		Options options = OptionsController.SharedController.Options;
		// The invariant culture prints decimals with a point, so 0.8 reads "0.8" whatever the
		// machine's locale.
		Console.WriteLine (string.Format (CultureInfo.InvariantCulture, "options {0} {1} {2} {3}", options.MasterVolume, options.SoundEffectsVolume, options.MusicVolume, options.UIVolume));
		// A nonzero exit makes NewLaunch fail its assertion, with the output attached.
		return EngineHost.Exceptions.Count;
	}
}
