/*
 * Each test changes account, collection or option state through the game's controllers and lets
 * EngineHost run frames. It then checks what comes back, either from a separate AccountReader
 * process on the same PlayerPrefs folder or from MenuScene.SavedAccount. The reader's output is
 * compared line by line with the expected text. Every test also requires that EngineHost recorded
 * no exceptions.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class AccountTests
{
	[Fact]
	public void ANewLaunchReadsBackTheSavedAccountAndOptions ()
	{
		World.Reset ();
		MenuScene.Launch ();
		PlayerAccount account = PlayerAccountController.SharedController.Account;
		ArchiveController archive = ArchiveController.SharedController;
		StoryMissionsController missions = StoryMissionsController.SharedController;

		// A story match won: statistics, valor and the next mission.
		account.IncreaseMatchesStatistic (MatchConfig.MatchCategory.Story, true);
		archive.ValorPoints += 100;
		account.GetStoryMissionEntry (missions.GetStoryMissionItem ("mission_1")).Completed = true;
		missions.UnlockItem (missions.GetStoryMissionItem ("mission_2"));
		EngineHost.RunFrames (2);
		// Then, in the collection, a block unlocked with two masteries and a sigil inscribed.
		BlockArchiveItem block = archive.GetBlockItem ("block_a");
		archive.UnlockItem (block);
		BlockArchiveEntry entry = archive.Archive.GetBlockEntry (block);
		entry.MasteryLevel = 2;
		entry.AddMastery (archive.GetMasteryItem ("mastery_1"));
		entry.AddMastery (archive.GetMasteryItem ("mastery_2"));
		SigilArchiveItem sigil = archive.GetSigilItem ("sigil_1");
		archive.Archive.SigilSession.GetSigilEntry (sigil).Count = 1;
		archive.Archive.SigilSession.AddInscribedSigil (sigil.Sigil, 0);
		EngineHost.RunFrames (2);
		OptionsController.SharedController.Options.MusicVolume = 0.8f;
		EngineHost.RunFrames (2);

		// Only MusicVolume was changed, so the other three option values show what a fresh launch
		// reads for them.
		Assert.Equal (new[]
		{
			"level None",
			"valor 70",
			"block block_a unlocked True mastery 2 mastery_1,mastery_2",
			"inscribed sigil_1,-,-",
			"sigil sigil_1 count 1",
			"mission mission_1 unlocked True completed True",
			"mission mission_2 unlocked True completed False",
			"completed Quickmatch=0,Story=1,Multiplayer=0",
			"won Quickmatch=0,Story=1,Multiplayer=0",
			"options 1 1 0.8 0.5"
		}, NewLaunch ());
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void ATamperedSaveIsRefusedAndAFreshAccountComesBack ()
	{
		World.Reset ();
		MenuScene.Launch ();
		PlayerAccountController.SharedController.Level = PlayerAccount.AccountLevel.Unlocked;
		ArchiveController.SharedController.ValorPoints = 40;
		EngineHost.RunFrames (2);

		string saved = PlayerPrefs.GetString (PlayerAccountController.AccountPlayerPrefsKey);
		// This edits the saved text directly, raising valorPoints from 40 to 4000 without going
		// through the controllers.
		string tampered = saved.Replace ("\"valorPoints\":40", "\"valorPoints\":4000");
		// This guards against a vacuous pass: if the saved text did not contain "valorPoints":40,
		// Replace would change nothing and the test would load an untouched save.
		Assert.NotEqual (saved, tampered);
		PlayerPrefs.SetString (PlayerAccountController.AccountPlayerPrefsKey, tampered);
		// Saving here writes the edited string out, so the separate reader process can see it.
		PlayerPrefs.Save ();

		string[] launch = NewLaunch ();
		// The refused save shows up as the defaults: "level None" and "valor 0", not the Unlocked
		// level and 40 valor set above.
		Assert.Equal ("level None", launch[0]);
		Assert.Equal ("valor 0", launch[1]);
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AnInscribedSigilTheCatalogNoLongerHoldsLeavesItsSlotEmpty ()
	{
		World.Reset ();
		MenuScene.Launch ();
		ArchiveController archive = ArchiveController.SharedController;
		archive.ValorPoints = 40;
		SigilArchiveItem sigil = archive.GetSigilItem ("sigil_1");
		archive.Archive.SigilSession.GetSigilEntry (sigil).Count = 1;
		archive.Archive.SigilSession.AddInscribedSigil (sigil.Sigil, 0);
		EngineHost.RunFrames (2);

		// Renaming the catalog item's identifier means the identifier stored for the inscribed
		// sigil no longer matches any entry in the catalog.
		sigil.Set ("identifier", "sigil_retired");
		PlayerAccount saved = MenuScene.SavedAccount ();
		Assert.Equal (40, saved.Archive.ValorPoints);
		// The rest of the save, such as the valor, still loads; only the unmatched inscription
		// slots come back as null.
		Assert.All (saved.Archive.SigilSession.InscribedSigils, Assert.Null);
		Assert.Empty (EngineHost.Exceptions);
	}

	/// <summary>Runs tests/AccountReader in a new Mono process on this test's saved files; its output lines.</summary>
	private static string[] NewLaunch ()
	{
		// CodeBase is a URI, so it is converted to a local path; AccountReader.exe is expected
		// next to the test assembly.
		string folder = Path.GetDirectoryName (new Uri (typeof (AccountTests).Assembly.CodeBase).LocalPath);
		var start = new ProcessStartInfo ("mono", "\"" + Path.Combine (folder, "AccountReader.exe") + "\"")
		{
			UseShellExecute = false,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = folder
		};
		// This points the child process at this test's own PlayerPrefs folder rather than any
		// default location.
		start.EnvironmentVariables["UNITY_PLAYERPREFS_DIR"] = World.PrefsFolder;
		using (Process reader = Process.Start (start))
		{
			string output = reader.StandardOutput.ReadToEnd ();
			string errors = reader.StandardError.ReadToEnd ();
			// Both streams are read to the end before waiting, so by the time WaitForExit returns
			// the full output has been captured.
			reader.WaitForExit ();
			// The message carries stdout and stderr, so a failing reader shows its printed lines
			// and any error text.
			Assert.True (reader.ExitCode == 0, output + errors);
			// RemoveEmptyEntries drops the empty string that the final newline would otherwise
			// leave at the end.
			return output.Split (new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
