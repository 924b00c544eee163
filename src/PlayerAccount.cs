/*
 * Holds the player's persistent progress: tutorial level, selected language, an archive of owned
 * items, story mission entries and match statistics. Changes to level, language, story missions
 * and statistics go through NotifyChange, which raises the specific event and then the general
 * Changed event. Changes inside the archive and inside each story mission entry are forwarded the
 * same way. The collections and the archive are created lazily on first read. Turret level is
 * derived from the archive: the five highest owned sigil levels, each plus one and multiplied by
 * four, plus the five highest block mastery levels.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PlayerAccount {
	public enum AccountLevel {None, UnlockFirstBlocks, LevelUpTutorial, UnlockSecondBlocks, BlockSelectionTutorial, MasteriesAndSigilsTutorial, Unlocked};


	public const string EnglishLanguage = "English";
	public const string ItalianLanguage = "Italiano";
	public const string DefaultLanguage = EnglishLanguage;
	public const int SigilLevelMultiplier = 4;


	[SerializeField] private AccountLevel level;
	[SerializeField] private string selectedLanguage = DefaultLanguage;
	
	private Dictionary<SystemLanguage, string> languageStringsForSystem;
	private HashSet<string> allLanguages;
	
	[SerializeField] private Archive archive;

	[SerializeField] private List<StoryMissionEntry> storyMissionEntryList;

	private Dictionary<StoryMissionItem, StoryMissionEntry> storyMissionEntries;


	private Dictionary<MatchConfig.MatchCategory, int> completedMatches;
	private Dictionary<MatchConfig.MatchCategory, int> wonMatches;

	
	/// <summary>
	/// Events raised here reach no one, because nothing can subscribe before construction ends. The
	/// system language is used when it maps to a supported language; otherwise English is selected.
	/// </summary>
	public PlayerAccount() {
		this.Level = AccountLevel.None;
		if(!this.DidSetSystemLanguage())
			this.SelectedLanguage = DefaultLanguage;
	}


	public event Action<PlayerAccount> LevelChanged;
	public event Action<PlayerAccount> SelectedLanguageChanged;
	public event Action<PlayerAccount> ArchiveChanged;
	public event Action<PlayerAccount> Changed;
	public event Action<PlayerAccount> StoryMissionsEntriesChanged;
	public event Action<PlayerAccount> MatchesStatisticsChanged;


	public AccountLevel Level {
		get { return this.level; }
		set {
			this.level = value;
			NotifyChange(LevelChanged);
		}
	}


	public string SelectedLanguage {
		get { return this.selectedLanguage; }
		set {
			// Also pushes the choice into Localization.language, so the UI follows the account
			// setting.
			this.selectedLanguage = this.GetLanguage(value);
			Localization.language = this.selectedLanguage;
			this.NotifyChange(SelectedLanguageChanged);
		}
	}

	/// <summary>
	/// Unsupported names fall back to the default; for example, "Deutsch" becomes "English".
	/// </summary>
	private string GetLanguage(string desiredLanguage) {
		if (this.AllLanguages.Contains(desiredLanguage))
			return desiredLanguage;
		else
			return DefaultLanguage;
	}

	private Dictionary<SystemLanguage, string> LanguageStringsForSystem {
		get { return languageStringsForSystem ?? (languageStringsForSystem = LoadLanguageStringsForSystem()); }
	}

	private Dictionary<SystemLanguage, string> LoadLanguageStringsForSystem () {
		Dictionary<SystemLanguage, string> languageDictionary = new Dictionary<SystemLanguage, string>(){
			{SystemLanguage.English, EnglishLanguage},
			{SystemLanguage.Italian, ItalianLanguage}};

		return languageDictionary;
	}
	
	public HashSet<string> AllLanguages {
		get { return allLanguages ?? (allLanguages = LoadAllLanguages()); }
	}

	private HashSet<string> LoadAllLanguages () {
		HashSet<string> languagesHash = new HashSet<string>();
		
		languagesHash.Add(EnglishLanguage);

		languagesHash.Add(ItalianLanguage);
		
		return languagesHash;
	}
	
	public Archive Archive {
		// Created empty on first read. Assigning through the setter moves the Changed subscription
		// to the new archive; the lazy default created here is subscribed as well.
		get {
			if (this.archive == null) {
				this.archive = new Archive();
				BeginListeningToArchiveEvents();
			}
			return this.archive;
		}
		set {
			EndListeningToArchiveEvents();
			this.archive = value;
			BeginListeningToArchiveEvents();
		}
	}

	private void EndListeningToArchiveEvents() {
		if (this.archive == null)
			return;
		
		this.Archive.Changed -= this.ArchiveDidChange;
	}
	
	private void BeginListeningToArchiveEvents() {
		if (this.archive == null)
			return;
		
		this.Archive.Changed += this.ArchiveDidChange;
	}
	
	private void ArchiveDidChange(Archive archive) {
		// Events from an archive that has since been replaced are ignored.
		if (archive == null || !archive.Equals(this.Archive))
			return;
		
		NotifyChange(ArchiveChanged);
	}
	
	private void NotifyChange(Action<PlayerAccount> changeEvent) {
		EventUtilities.Notify(changeEvent, this);
		EventUtilities.Notify(Changed, this);
	}

	private bool DidSetSystemLanguage() {
		string language;

		bool didFind = this.LanguageStringsForSystem.TryGetValue(Application.systemLanguage, out language);

		if (didFind)
			this.SelectedLanguage = language;

		return didFind;
	}

	public List<StoryMissionEntry> StoryMissionEntryList{
		get {return this.storyMissionEntryList ?? (this.storyMissionEntryList = new List<StoryMissionEntry>()); }
	}

	public Dictionary<StoryMissionItem, StoryMissionEntry> StoryMissionEntries {
		get {return this.storyMissionEntries ?? (this.storyMissionEntries = new Dictionary<StoryMissionItem, StoryMissionEntry>());}
	}

	public StoryMissionEntry GetStoryMissionEntry(StoryMissionItem storyMissionItem) {
		if (storyMissionItem == null)
			return null;

		StoryMissionEntry storyMissionEntry;

		// A missing entry is created on demand, with its unlocked state taken from the item. It is
		// registered without raising StoryMissionsEntriesChanged, and it is subscribed only after
		// Unlocked is set.
		if (!this.StoryMissionEntries.TryGetValue(storyMissionItem, out storyMissionEntry)){
			storyMissionEntry = new StoryMissionEntry();
			storyMissionEntry.StoryMissionItem = storyMissionItem;
			
			storyMissionEntry.Unlocked = storyMissionItem.ShouldStartUnlocked;

			DidAddStoryMissionEntry(storyMissionEntry);
		}

		return storyMissionEntry;
	}

	public void AddStoryMissionEntry(StoryMissionEntry storyMissionEntry){
		if (this.DidAddStoryMissionEntry(storyMissionEntry))
			this.NotifyChange(StoryMissionsEntriesChanged);
	}

	/// <summary>
	/// Entries are keyed by item. A second entry for an item already present is rejected, which
	/// keeps the list and the dictionary in step.
	/// </summary>
	private bool DidAddStoryMissionEntry(StoryMissionEntry storyMissionEntry) {
		if (storyMissionEntry == null || storyMissionEntry.StoryMissionItem == null || this.StoryMissionEntries.ContainsKey(storyMissionEntry.StoryMissionItem))
			return false;

		this.StoryMissionEntryList.Add (storyMissionEntry);
		this.StoryMissionEntries[storyMissionEntry.StoryMissionItem] = storyMissionEntry;
		BeginListeningStoryMissionEntryEvents (storyMissionEntry);

		return true;
	}

	private void BeginListeningStoryMissionEntryEvents(StoryMissionEntry storyMissionEntry) {
		storyMissionEntry.Changed += StoryMissionEntryChanged;
	}

	private void StoryMissionEntryChanged(StoryMissionEntry storyMissionEntry) {
		NotifyChange(StoryMissionsEntriesChanged);
	}

	public Dictionary<MatchConfig.MatchCategory, int> CompletedMatches{
		// Statistics that have not been set start at zero for Story, Quickmatch and Multiplayer.
		get {return this.completedMatches ?? (this.completedMatches = LoadEmptyMatchStatistics());}
		set {this.completedMatches = value; NotifyChange(MatchesStatisticsChanged);}
	}

	public Dictionary<MatchConfig.MatchCategory, int> WonMatches{
		get {return this.wonMatches ?? (this.wonMatches = LoadEmptyMatchStatistics());}
		set {this.wonMatches = value; NotifyChange(MatchesStatisticsChanged);}
	}

	private Dictionary<MatchConfig.MatchCategory, int> LoadEmptyMatchStatistics() {

		Dictionary<MatchConfig.MatchCategory, int> newStatistics = new Dictionary<MatchConfig.MatchCategory, int> ();
		
		newStatistics [MatchConfig.MatchCategory.Story] = 0;
		newStatistics [MatchConfig.MatchCategory.Quickmatch] = 0;
		newStatistics [MatchConfig.MatchCategory.Multiplayer] = 0;

		return newStatistics;
	}

	public void IncreaseMatchesStatistic (MatchConfig.MatchCategory matchCategory, bool playerWon) {
		if (this.DidIncreaseMatchesStatistic(matchCategory, playerWon))
			this.NotifyChange(MatchesStatisticsChanged);
	}

	private bool DidIncreaseMatchesStatistic (MatchConfig.MatchCategory matchCategory, bool playerWon) {

		// None and Tutorial matches are not counted and raise no event.
		if (matchCategory == MatchConfig.MatchCategory.None || matchCategory == MatchConfig.MatchCategory.Tutorial )
			return false;

		// Every counted match adds to CompletedMatches, and a win also adds to WonMatches.
		this.CompletedMatches[matchCategory]++;

		if (playerWon)
			this.WonMatches[matchCategory]++;

		return true;
	}

	public int CalculateTurretTotalLevel() {
		return CalculateTotalSigilsLevel() + CalculateTotalMasteriesLevel();
	}
	
	
	private int CalculateTotalSigilsLevel() {
		int totalLevel = 0;
		
		// Five slots are kept sorted ascending. Index 0 is therefore the smallest of the current
		// top five and is the slot that gets replaced.
		List<int> highestSigilLevels = new List<int>();
		for (int i = 0; i < 5; i++) {
			highestSigilLevels.Add(0);
		}
		
		
		foreach (SigilArchiveEntry currentEntry in this.Archive.SigilSession.SigilEntries.Values){
			// Only sigils with a positive count take part. The stored value is Level plus one, so
			// a level-zero sigil still scores. Example: owned sigils at levels 0 and 2 store 1 and
			// 3, giving (1 + 3) × 4 = 16.
			if (currentEntry.Count > 0 && currentEntry.SigilItem.Sigil.Level + 1 > highestSigilLevels[0]){
				highestSigilLevels[0] = currentEntry.SigilItem.Sigil.Level + 1;
				
				highestSigilLevels.Sort();
			}
		}
		
		foreach(int currentLevel in highestSigilLevels) {
			
			totalLevel += currentLevel * SigilLevelMultiplier;
		}

		return totalLevel;
	}
	
	private int CalculateTotalMasteriesLevel() {
		int totalLevel = 0;
		
		List<int> highestMasteryLevels = new List<int>();
		for (int i = 0; i < 5; i++) {
			highestMasteryLevels.Add(0);
		}
		
		foreach (BlockArchiveEntry currentEntry in this.Archive.BlockEntries.Values){
			// Uses the same top-five selection as for sigils, but with raw mastery levels and no
			// multiplier. Example: masteries 1, 4, 2, 0, 3, 5 leave [1, 2, 3, 4, 5], which sums to
			// 15.
			if (currentEntry.MasteryLevel > highestMasteryLevels[0]){
				highestMasteryLevels[0] = currentEntry.MasteryLevel;
				
				highestMasteryLevels.Sort();
			}
		}
		
		foreach(int currentLevel in highestMasteryLevels) {
			
			totalLevel += currentLevel;
		}
		
		return totalLevel;
	}

}
