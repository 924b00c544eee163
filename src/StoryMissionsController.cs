/*
 * Singleton that tracks story mission progress for the items listed in the inspector, storing
 * unlock and completion flags in the player account's entries. It subscribes to every new match
 * config. When a story match is won, it marks the matching mission completed and unlocks the next
 * item in list order. Missions are matched by comparing their configs with Equals against the
 * match controller's current config.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoryMissionsController : MonoBehaviour {
	
	public const string PrefabName = "Story Missions Controller";

	[SerializeField] private List<StoryMissionItem> storyMissionItems;


	public static StoryMissionsController SharedController {
		get { return IsSharedControllerCreated ? sharedController : sharedController = SingletonUtility.LoadSingleton<StoryMissionsController>(StoryMissionsController.PrefabName); }
	}
	
	public static bool IsSharedControllerCreated {
		get { return sharedController != null; }
	}
	private static StoryMissionsController sharedController;

	public List<StoryMissionItem> StoryMissionItems { 
		get {return storyMissionItems; }
	}

	public bool UnlockItem (StoryMissionItem itemConfig)
	{
		// The entry is fetched before the checks, so calling this with an item not in the list
		// still creates an entry for it in the account.
		PlayerAccount playerAccount = PlayerAccountController.SharedController.Account;

		StoryMissionEntry storyMissionEntry = playerAccount.GetStoryMissionEntry(itemConfig);

		// Returns true only when this call switches the entry from locked to unlocked; an item
		// that is already unlocked returns false.
		if (itemConfig == null ||
		    !this.StoryMissionItems.Contains(itemConfig) ||
		    storyMissionEntry == null ||
		    storyMissionEntry.Unlocked)
			return false;
		else {
			storyMissionEntry.Unlocked = true;
			return storyMissionEntry.Unlocked;
		}
	}

	public bool IsItemUnlocked (StoryMissionItem itemConfig)
	{
		PlayerAccount playerAccount = PlayerAccountController.SharedController.Account;
		
		StoryMissionEntry storyMissionEntry = playerAccount.GetStoryMissionEntry(itemConfig);

		if (itemConfig == null ||
		    !this.StoryMissionItems.Contains(itemConfig) ||
		    storyMissionEntry == null)
			return false;
		else
			return storyMissionEntry.Unlocked;
	}

	public bool IsCurrentStoryMissionCompleted ()
	{
		MatchConfig currentMatchConfig = MatchController.SharedController.MatchConfig;

		if (currentMatchConfig == null || 
		    currentMatchConfig.Category != MatchConfig.MatchCategory.Story)
			return false;

		foreach(StoryMissionItem storyMission in this.StoryMissionItems){
			StoryMatchConfig storyMatchConfig = storyMission.Mission;

			// The first mission whose config equals the current one decides the result.
			if (currentMatchConfig.Equals(storyMatchConfig)){
				PlayerAccount playerAccount = PlayerAccountController.SharedController.Account;				
				
				StoryMissionEntry storyMissionEntry = playerAccount.GetStoryMissionEntry(storyMission);

				if (storyMissionEntry.Completed)
					return true;
				else
					return false;
			}

		}
		return false;
	}

	public StoryMissionItem GetStoryMissionItem(string storyMissionIdentifier) {
		if (string.IsNullOrEmpty(storyMissionIdentifier))
			return null;
		
		foreach (StoryMissionItem currentItem in this.StoryMissionItems) {
			// Linear search: the first item whose identifier matches, compared with ordinal
			// case-sensitive equality, is returned.
			if (storyMissionIdentifier.Equals(currentItem.Identifier))
				return currentItem;
		}
		
		return null;

	}

	/// <summary>
	/// Subscribing here means only matches created while this controller is enabled are tracked.
	/// </summary>
	public void OnEnable() {
		MatchController.SharedController.MatchInstanceCreated += HandleMatchInstanceCreated;
	}

	public void OnDisable() {
		// Checks existence first, so disabling during teardown does not load a new match
		// controller just to unsubscribe.
		if (MatchController.IsSharedControllerCreated) {
			MatchController.SharedController.MatchInstanceCreated -= HandleMatchInstanceCreated;
		}
	}

	private void HandleMatchInstanceCreated (MatchController matchController, MatchConfig matchConfig)
	{
		matchConfig.MatchIsEnded += UnlockNextMissionIfNeeded;
	}
	
	private void UnlockNextMissionIfNeeded (MatchConfig matchConfig, bool playerWon)
	{
		// Unsubscribing first makes the handler run once per config, whatever the outcome.
		matchConfig.MatchIsEnded -= UnlockNextMissionIfNeeded;
		
		if (!playerWon || matchConfig.Category != MatchConfig.MatchCategory.Story)
			return;

		// The mission is found using the controller's current config, not the ended config passed
		// in.
		MatchConfig currentMatchConfig = MatchController.SharedController.MatchConfig;

		for (int i=0; i<this.StoryMissionItems.Count; i++) {
			int nextMissionIndex = i + 1;

			StoryMatchConfig storyMatchConfig = this.StoryMissionItems[i].Mission;
			if (storyMatchConfig.Equals(currentMatchConfig)){
				
				PlayerAccount playerAccount = PlayerAccountController.SharedController.Account;
				
				StoryMissionEntry storyMissionEntry = playerAccount.GetStoryMissionEntry(this.StoryMissionItems[i]);	
				storyMissionEntry.Completed = true;

				// The last mission in the list unlocks nothing further.
				if (nextMissionIndex < this.StoryMissionItems.Count){
					this.UnlockItem (this.StoryMissionItems[nextMissionIndex]);
				}
				
				break;
			}
		}
	}


}
