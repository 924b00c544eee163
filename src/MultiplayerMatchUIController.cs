/*
 * Runs the multiplayer match screen. It fills the match table from the shared
 * MultiplayerMatchesController entries and opens a detail panel for the selected entry. Presses on
 * that panel either start a match, by raising CommitMatchStart with a head-to-head config, or show
 * a results popup. It also runs the new-match search: a waiting popup, GameNetwork search events,
 * then an alert that leads to a match start or shows an error. Each popup is made from a prefab
 * and kept in a field, and its handlers compare the root they get with that field, so late or
 * repeated callbacks do nothing. Subscriptions to the detail panel, the table and the shared
 * controller live between OnEnable and OnDisable.
 */
using UnityEngine;
using System;

public class MultiplayerMatchUIController : MonoBehaviour
{
	#region Parameters

	[SerializeField]
	private MultiplayerMatchTableUIController itemTable;
	public MultiplayerMatchTableUIController ItemTable {
		get { return itemTable; }
	}

	[SerializeField]
	private MultiplayerMatchDetailUIController detailController;
	public MultiplayerMatchDetailUIController DetailController {
		get { return detailController; }
	}

	[SerializeField]
	private MultiplayerWaitingUIRoot waitingPrefab;
	public MultiplayerWaitingUIRoot WaitingPrefab {
		get { return waitingPrefab; }
	}

	[SerializeField]
	private MultiplayerAlertUIRoot alertPrefab;
	public MultiplayerAlertUIRoot AlertPrefab {
		get { return alertPrefab; }
	}

	[SerializeField]
	private MatchResultsUIRoot matchResultsPrefab;
	public MatchResultsUIRoot MatchResultsPrefab {
		get { return matchResultsPrefab; }
	}

	public event Action<MultiplayerMatchUIController> TableWillBeReloaded;
	public event Action<MultiplayerMatchUIController, MultiplayerMatchEntry> ItemSelected;
	public event Action<MultiplayerMatchUIController, MatchConfig> CommitMatchStart;
	public event Action<MultiplayerMatchUIController> MultiplayerViewClosed;

	[SerializeField]
	private UILabel startingLabel;
	public UILabel StartingLabel {
		get { return startingLabel; }
	}

	[SerializeField]
	private UILabel startingLabel2;
	public UILabel StartingLabel2 {
		get { return startingLabel2; }
	}

	[SerializeField]
	private HeadToHeadMatchConfig headToHeadBuildConfig;
	public HeadToHeadMatchConfig HeadToHeadBuildConfig {
		get { return headToHeadBuildConfig; }
	}

	[SerializeField]
	private HeadToHeadMatchConfig headToHeadBattleConfig;
	public HeadToHeadMatchConfig HeadToHeadBattleConfig {
		get { return headToHeadBattleConfig; }
	}

	public HeadToHeadMatchConfig GetHeadToHeadConfig(GameNetworkMatch match)
	{
		// A null match or one in the Battle phase gets the battle config; a match in any other
		// phase gets the build config.
		if (match == null || match.CurrentPhase == GameNetworkMatch.MatchPhase.Battle) {
			return HeadToHeadBattleConfig;
		} else {
			return HeadToHeadBuildConfig;
		}
	}

	/// <summary>
	/// Set true by OpenDetail; reset to false by ReloadData and by closing the results popup, so
	/// the next selection opens the panel again.
	/// </summary>
	private bool detailOpened;
	public bool DetailOpened {
		get { return detailOpened; }
		set { detailOpened = value; }
	}

	private MultiplayerWaitingUIRoot waitingRoot;
	private MultiplayerAlertUIRoot alertRoot;

	/// <summary>
	/// Set by MatchWasFound and read when the Play button on the found-match alert is pressed.
	/// </summary>
	public GameNetworkMatch NewGameNetworkMatch { get; set; }

	private MatchResultsUIRoot matchResultsRoot;

	#endregion

	#region Private Methods

	public void ReloadData()
	{
		if (ItemTable == null) {
			return;
		}

		// Raised before Items is replaced and the table rebuilt.
		EventUtilities.Notify(TableWillBeReloaded, this);
		ItemTable.Items = MultiplayerMatchesController.SharedController.MultiplayerMatchEntries;
		ItemTable.ReloadData();
		DetailOpened = false;
	}

	public void UpdateSelectedIndex()
	{
		// Opens the detail panel for the current SelectedIndex first, then recolours the cells.
		OpenDetail();
		ItemTable.SetActiveCell();
	}

	/// <summary>
	/// Expects Items to be set and SelectedIndex to be a valid index into it, because the last line
	/// reads Items at that index.
	/// </summary>
	public void OpenDetail()
	{
		if (StartingLabel == null || DetailController == null || ItemTable == null) {
			return;
		}

		DetailOpened = true;
		var tweener = StartingLabel.GetComponent<UITweener>();
		if (tweener != null) {
			// Resetting before playing makes the starting-label tween run from its start on every
			// opening.
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
		StartingLabel.gameObject.SetActive(false);
		StartingLabel2.gameObject.SetActive(false);
		DetailController.gameObject.SetActive(true);
		DetailController.Item = ItemTable.Items[ItemTable.SelectedIndex];
	}

	/// <summary>
	/// Order on a press: ItemSelected is raised with the entry, the select sound plays, then the
	/// panel is shown and the cells are recoloured through UpdateSelectedIndex.
	/// </summary>
	private void UIControllerItemSelected(MultiplayerMatchTableUIController table, MultiplayerMatchItemUIController cell)
	{
		if (table == null || cell == null) {
			return;
		}

		EventUtilities.Notify(ItemSelected, this, cell.Item);
		MusicController.SharedController.PlayMenuSelectSFX();

		if (!DetailOpened) {
			OpenDetail();
		}

		UpdateSelectedIndex();
	}

	public void OnEnable()
	{
		if (DetailController == null || ItemTable == null) {
			return;
		}

		// The labels are set from the current cell count before the handlers are attached.
		SetStartingLabel();

		DetailController.PlayMatchPressed += UIControllerMatchPlayPressed;
		DetailController.MatchResultPressed += UIControllerResultMatchPressed;
		ItemTable.ItemSelectionChanged += UIControllerItemSelected;

		// Any update to the shared match entries triggers a full ReloadData.
		MultiplayerMatchesController.SharedController.MatchEntriesUpdated += MatchEntriesWasUpdated;
	}

	private void SetStartingLabel()
	{
		if (ItemTable == null) {
			return;
		}

		// With no cells the first label hides and the second shows.
		var isEmpty = ItemTable.Cells.Count == 0;
		StartingLabel.gameObject.SetActive(!isEmpty);
		StartingLabel2.gameObject.SetActive(isEmpty);
	}

	public void OnDisable()
	{
		if (DetailController == null || ItemTable == null) {
			return;
		}

		DetailController.PlayMatchPressed -= UIControllerMatchPlayPressed;
		DetailController.MatchResultPressed -= UIControllerResultMatchPressed;
		ItemTable.ItemSelectionChanged -= UIControllerItemSelected;

		// The shared controller is only touched here when it has already been created.
		if (MultiplayerMatchesController.IsSharedControllerCreated) {
			MultiplayerMatchesController.SharedController.MatchEntriesUpdated -= MatchEntriesWasUpdated;
		}
	}

	private void UIControllerMatchPlayPressed(MultiplayerMatchDetailUIController detailController)
	{
		// Presses from any detail controller other than the one this screen holds are ignored.
		if (detailController == null || detailController != DetailController) {
			return;
		}

	    NotifyCommitMatchStart(detailController.Item.GameNetworkMatch);
	}

	private void NotifyCommitMatchStart(GameNetworkMatch match)
	{
		var config = GetHeadToHeadConfig(match);
		// The match is written into the chosen config object itself, so that object keeps the last
		// match it was given.
		config.GameNetworkMatch = match;
		EventUtilities.Notify(CommitMatchStart, this, config);
	}

	private void UIControllerResultMatchPressed(MultiplayerMatchDetailUIController detailController)
	{
		if (detailController == null || detailController != DetailController) {
			return;
		}

		// Opens the results popup for the entry in the detail panel and keeps it in
		// matchResultsRoot, which the close and dismiss handlers check against.
		matchResultsRoot = Instantiate(MatchResultsPrefab) as MatchResultsUIRoot;
		var match = detailController.Item.GameNetworkMatch;
		matchResultsRoot.ResultsViewController.SetupMultiplayerUI(match);
		
		MusicController.SharedController.MusicSource.Stop();
		if (matchResultsRoot.ResultsViewController.LocalPlayerLost) {
			// The current music stops at once and the victory or defeat music follows after 0.5 s;
			// Invoke finds these methods by name, so renaming PlayDefeatMusic or PlayVictoryMusic
			// breaks it.
			Invoke("PlayDefeatMusic", 0.5f);
		} else {
			Invoke("PlayVictoryMusic", 0.5f);
		}

		BeginListeningToResultsRootUIEvents(matchResultsRoot);
	}

	private void PlayVictoryMusic()
	{
		MusicController.SharedController.PlayBattleVictoryMusic();
	}

	private void PlayDefeatMusic()
	{
		MusicController.SharedController.PlayBattleDefeatMusic();
	}

	private void MatchEntriesWasUpdated(MultiplayerMatchesController controller)
	{
		if (controller == null) {
			return;
		}

		ReloadData();
	}

	private void PlayersInfoWasRefreshed(GameNetwork gameNetwork)
	{
		// Calls SetupUI again on every item controller found under the table's game object.
		var childComponentList = new ChildComponentList<MultiplayerMatchItemUIController>(ItemTable.gameObject, true);
		foreach (var itemController in childComponentList) {
			itemController.SetupUI();
		}
	}

	private void BeginListeningToResultsRootUIEvents(MatchResultsUIRoot root)
	{
		// Only the results popup held in matchResultsRoot gets a close handler.
		if (root == null || root != matchResultsRoot) {
			return;
		}

		root.CloseButtonPressed += ResultCloseButtonWasPressed;
	}

	/// <summary>
	/// Closing the results resumes the music, adds the reward to ValorPoints, records a win or
	/// loss, and removes the match. It then destroys the popup and returns the screen to the state
	/// with no panel open.
	/// </summary>
	private void ResultCloseButtonWasPressed(MatchResultsUIRoot root)
	{
		if (root == null || root != matchResultsRoot) {
			return;
		}

		MusicController.SharedController.MusicSource.Play();
		ArchiveController.SharedController.Archive.ValorPoints += root.ResultsViewController.TotalReward;
		UpdateStatistics(root.ResultsViewController.LocalPlayerLost);
		// The match is read from the detail panel before the panel is hidden below.
		var match = DetailController.Item.GameNetworkMatch;
		match.Remove();

		DismissMatchResultsRoot(root);
		DetailOpened = false;
		SetStartingLabel();
		DetailController.gameObject.SetActive(false);
	}

	private void UpdateStatistics(bool playerLost) 
	{
		var account = PlayerAccountController.SharedController.Account;
		// The second argument is the win flag, the inverse of playerLost.
		account.IncreaseMatchesStatistic(MatchConfig.MatchCategory.Multiplayer, !playerLost);
	}

	private void DismissMatchResultsRoot(MatchResultsUIRoot root)
	{
		if (root == null || root != matchResultsRoot) {
			return;
		}

		EndListeningToResultsRootUIEvents(root);
		Destroy(root.gameObject);
	}

	private void EndListeningToResultsRootUIEvents(MatchResultsUIRoot root)
	{
		if (root == null || root != matchResultsRoot) {
			return;
		}

		root.CloseButtonPressed -= ResultCloseButtonWasPressed;
	}

	public void OnNewMatchPressed()
	{
		// The waiting popup exists before the search starts, so MatchIsPreparing has a root to
		// update.
		InstantiateWaitingRoot();
		BeginListeningToGameNetworkNewMatchEvents();
		GameNetwork.Instance.FindNewMatch();
	}

	private void BeginListeningToGameNetworkNewMatchEvents()
	{
		GameNetwork.Instance.NewMatchProcessing += MatchIsPreparing;
		GameNetwork.Instance.NewMatchFound += MatchWasFound;
		GameNetwork.Instance.ErrorRaised += ErrorWasRaised;
	}

	private void MatchWasFound(GameNetwork gameNetwork, GameNetworkMatch match)
	{
		if (gameNetwork == null) {
			return;
		}

		// Search events are detached first so later network callbacks are ignored, and then the
		// waiting popup is removed.
		EndListeningToGameNetworkNewMatchEvents();
		DismissWaitingRoot(waitingRoot);

		NewGameNetworkMatch = match;

		// The alert's button handler is PlayNewMatchButtonPressed, which starts the match stored
		// in NewGameNetworkMatch.
		InstantiateAlertRoot(Localization.Get("PlayNews_MultiplayerMatchFoundTitle"), Localization.Get("PlayNews_MultiplayerMatchFoundDescription"), Localization.Get("PlayNews_Play"), true, PlayNewMatchButtonPressed);
	}

	private void MatchIsPreparing(GameNetwork gameNetwork, GameNetworkMatch match)
	{
		if (waitingRoot == null || gameNetwork == null || match == null) {
			return;
		}

		// Once a match is being prepared, the cancel button is hidden.
		waitingRoot.SetupMatchPreparingUI();
	}

	private void EndListeningToGameNetworkNewMatchEvents()
	{
		GameNetwork.Instance.NewMatchProcessing -= MatchIsPreparing;
		GameNetwork.Instance.NewMatchFound -= MatchWasFound;
		GameNetwork.Instance.ErrorRaised -= ErrorWasRaised;
	}

	private void PlayNewMatchButtonPressed(MultiplayerAlertUIRoot root)
	{
		// Only the alert held in alertRoot can start the match; it is dismissed before
		// CommitMatchStart is raised.
		if (root == null || root != alertRoot) {
			return;
		}

		DismissAlertRoot(root);
		NotifyCommitMatchStart(NewGameNetworkMatch);
	}

	private void ErrorWasRaised(GameNetwork gameNetwork, string error)
	{
		if (gameNetwork == null) {
			return;
		}

		EndListeningToGameNetworkNewMatchEvents();
		DismissWaitingRoot(waitingRoot);
		// The error alert shows the network error inside a localized format, passes false for
		// shouldShowCloseButton and has no button handler.
		InstantiateAlertRoot(Localization.Get("HeadToHead_ErrorTitle"), Localization.Format("HeadToHead_ErrorDescriptionFormat", error), Localization.Get("HeadToHead_ErrorButton"), false);
	}

	private void InstantiateWaitingRoot()
	{
		waitingRoot = Instantiate(WaitingPrefab) as MultiplayerWaitingUIRoot;
		BeginListeningToWaitingRootUIEvents(waitingRoot);
	}

	private void BeginListeningToWaitingRootUIEvents(MultiplayerWaitingUIRoot root)
	{
		if (root == null) {
			return;
		}

		// Cancel goes straight to DismissWaitingRoot, which also detaches the search event
		// handlers.
		root.CancelButtonPressed += DismissWaitingRoot;
	}

	private void DismissWaitingRoot(MultiplayerWaitingUIRoot root)
	{
		// Ignores stale roots so a late cancel can't destroy a newer popup; clearing the field
		// makes repeat calls do nothing. A popup gone, its search is no longer listened to.
		if (root == null || root != waitingRoot) {
			return;
		}

		EndListeningToGameNetworkNewMatchEvents();
		EndListeningToWaitingRootUIEvents(root);
		Destroy(root.gameObject);
		waitingRoot = null;
	}

	private void EndListeningToWaitingRootUIEvents(MultiplayerWaitingUIRoot root)
	{
		if (root == null) {
			return;
		}

		root.CancelButtonPressed -= DismissWaitingRoot;
	}

	private void InstantiateAlertRoot(string title, string message, string buttonText, bool shouldShowCloseButton, Action<MultiplayerAlertUIRoot> buttonPressHandler = null)
	{
		// Replaces the reference held in alertRoot; DismissAlertRoot and PlayNewMatchButtonPressed
		// only act on the root stored here.
		alertRoot = Instantiate(AlertPrefab) as MultiplayerAlertUIRoot;
		BeginListeningToAlertRootUIEvents(alertRoot);
		alertRoot.SetupUI(title, message, buttonText, shouldShowCloseButton, buttonPressHandler);
	}

	private void BeginListeningToAlertRootUIEvents(MultiplayerAlertUIRoot root)
	{
		if (root == null) {
			return;
		}

		root.CloseButtonPressed += DismissAlertRoot;
	}

	private void DismissAlertRoot(MultiplayerAlertUIRoot root)
	{
		// Same pattern as DismissWaitingRoot: a root other than alertRoot is ignored, and clearing
		// the field makes a second call do nothing.
		if (root == null || root != alertRoot) {
			return;
		}

		EndListeningToAlertRootUIEvents(root);
		Destroy(root.gameObject);
		alertRoot = null;
	}

	private void EndListeningToAlertRootUIEvents(MultiplayerAlertUIRoot root)
	{
		if (root == null) {
			return;
		}

		root.CloseButtonPressed -= DismissAlertRoot;
	}

	public void OnCloseButtonPressed()
	{
		// Only raises MultiplayerViewClosed; closing the view is left to its listeners.
		EventUtilities.Notify(MultiplayerViewClosed, this);
	}

	#endregion
}
