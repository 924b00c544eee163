/*
 * Lazily loaded singleton that owns the PlayerAccount. It reads the account from a JSON string
 * stored in PlayerPrefs, or creates a fresh one if none loads. On every account change it raises
 * PlayerInfoUpdated and schedules a save.
 */
using System;
using UnityEngine;

public class PlayerAccountController : MonoBehaviour {

	public const string PrefabName = "Player Account Controller";
	public const string AccountPlayerPrefsKey = "PlayerAccount";


	private static PlayerAccountController sharedController;
	private PlayerAccount account;


	public event Action<PlayerAccountController> PlayerInfoUpdated;


	public static PlayerAccountController SharedController {
		// Loaded from the named prefab on first access and cached afterwards.
		get { return IsSharedControllerCreated ? sharedController : sharedController = SingletonUtility.LoadSingleton<PlayerAccountController>(PrefabName); }
	}

	public static bool IsSharedControllerCreated {
		get { return sharedController != null; }
	}
	
	public PlayerAccount Account {
		get {return this.account ?? (account = LoadAccount()); }
	}

	public PlayerAccount.AccountLevel Level {
		get { return Account.Level; }
		set { Account.Level = value; }
	}
	
	public bool IsTutorialFinished () {
		return Level == PlayerAccount.AccountLevel.Unlocked;
	}

	public string SelectedLanguage {
		get { return Account.SelectedLanguage; }
		set { Account.SelectedLanguage = value; }
	}

	private PlayerAccount LoadAccount() {
		PlayerPrefsJSONSerializer serializer = new PlayerPrefsJSONSerializer(AccountPlayerPrefsKey);
		
		PlayerAccountJSONAdapter playerAccountModelJsonAdapter = new PlayerAccountJSONAdapter();
		
		PlayerAccount playerAccount = playerAccountModelJsonAdapter.GetModel(serializer.Deserialize());
		
		if (playerAccount == null) {
			playerAccount = new PlayerAccount();
		}
		
		// Subscribed once here, so all saving and update notices depend on the account's Changed
		// event.
		playerAccount.Changed += AccountChanged;
		
		return playerAccount;
	}

	private void AccountChanged(PlayerAccount account)
	{
		// Changes from an account other than the current one are ignored.
		if (account == null || !account.Equals (Account))
			return;
		
		EventUtilities.Notify(PlayerInfoUpdated, this);
		
		Save();
	}
	
	private void Save() {
		// Debounce: each change restarts a 0.1 second timer, so a burst of changes within that
		// window is written once, with the latest state.
		CancelInvoke("HandleSave");

		Invoke("HandleSave", 0.1f);
	}

	private void HandleSave() {
		PlayerAccountJSONAdapter playerAccountModelJsonAdapter = new PlayerAccountJSONAdapter();
		
		PlayerPrefsJSONSerializer serializer = new PlayerPrefsJSONSerializer(AccountPlayerPrefsKey);
		
		serializer.Serialize(playerAccountModelJsonAdapter.GetRepresentation(Account));
	}
}
