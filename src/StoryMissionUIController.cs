/*
 * Drives a story-mission screen made of a table of mission items and a detail panel. ReloadData
 * loads the mission list from the shared StoryMissionsController into the table and marks the
 * detail as closed. Selecting a cell raises ItemSelected, plays a sound and shows the item at the
 * table's selected index in the detail panel. A play press on that panel is forwarded as
 * MissionStarted with the item's MatchConfig. The subscriptions to the table and the panel exist
 * only while this component is enabled.
 */
using System;
using UnityEngine;
using Telvidor;

public class StoryMissionUIController : MonoBehaviour
{
	/// <summary>
	/// Raised before the table's items are replaced, so listeners still see the old list.
	/// </summary>
	public event Action<StoryMissionUIController> TableWillBeReloaded;
	public event Action<StoryMissionUIController, StoryMissionItem> ItemSelected;
	public event Action<StoryMissionUIController, MatchConfig> MissionStarted;
	public event Action<StoryMissionUIController> StoryViewClosed;

	[SerializeField]
	private StoryMissionTableUIController itemTable;
	[SerializeField]
	private StoryMissionDetailUIController detailController;
	[SerializeField]
	private UILabel startingLabel;

	/// <summary>
	/// Set true by OpenDetail and false by ReloadData; ReloadData does not hide the panel itself,
	/// it only makes the next selection call OpenDetail first.
	/// </summary>
	private bool detailOpened = false;

	public StoryMissionTableUIController ItemTable { get { return itemTable; } }
	public StoryMissionDetailUIController DetailController { get { return detailController; } }
	public UILabel StartingLabel { get { return startingLabel; } }

	public bool DetailOpened { get { return detailOpened; } set { detailOpened = value; } }

	public void ReloadData()
	{
		if(ItemTable == null)
		{
			return;
		}

		EventUtilities.Notify(TableWillBeReloaded, this);

		ItemTable.Items = StoryMissionsController.SharedController.StoryMissionItems;
		ItemTable.ReloadData();

		DetailOpened = false;
	}

	public void UpdateSelectedIndex()
	{
		// The detail is refreshed before the table highlights its active cell.
		OpenDetail();

		ItemTable.SetActiveCell();
	}

	public void OpenDetail()
	{
		if(StartingLabel == null || DetailController == null || ItemTable == null)
		{
			return;
		}

		DetailOpened = true;

		TweenAlpha labelTweenAplha = StartingLabel.GetComponent<TweenAlpha>();

		if(labelTweenAplha != null)
		{
			labelTweenAplha.PlayForward();
		}
		StartingLabel.gameObject.SetActive(false);

		DetailController.gameObject.SetActive(true);

		// Reads the item at SelectedIndex, so Items must already be set by ReloadData and the
		// index must lie inside it.
		DetailController.Item = ItemTable.Items[ItemTable.SelectedIndex];
	}

	private void UIControllerItemSelected(StoryMissionTableUIController table, StoryMissionItemUIController cell)
	{
		if(table == null || cell == null)
		{
			return;
		}

		// Listeners get the cell's item before the detail panel changes.
		EventUtilities.Notify(ItemSelected, this, cell.Item);

		MusicController.SharedController.PlayMenuSelectSFX();

		if(!DetailOpened)
		{
			OpenDetail();
		}

		// This calls OpenDetail again, so an already open panel still switches to the newly
		// selected item.
		UpdateSelectedIndex();
	}

	public void OnEnable()
	{
		// The subscriptions here and in OnDisable are paired; if either reference is missing,
		// nothing is wired and nothing is removed.
		if(DetailController == null || ItemTable == null)
		{
			return;
		}

		DetailController.PlayMissionPressed += UIControllerMissionPlayPressed;

		ItemTable.ItemSelectionChanged += UIControllerItemSelected;
	}

	public void OnDisable()
	{
		if(DetailController == null || ItemTable == null)
		{
			return;
		}

		DetailController.PlayMissionPressed -= UIControllerMissionPlayPressed;

		ItemTable.ItemSelectionChanged -= UIControllerItemSelected;
	}

	private void UIControllerMissionPlayPressed(StoryMissionDetailUIController detailController)
	{
		// Presses from any detail controller other than the serialized one are ignored.
		if(detailController == null || detailController != DetailController)
		{
			return;
		}

		MatchConfig missionConfig = detailController.Item.Mission;

		EventUtilities.Notify(MissionStarted, this, missionConfig);
	}

	public void OnCloseButtonPressed()
	{
		EventUtilities.Notify(StoryViewClosed, this);
	}
}
