/*
 * Detail panel for one multiplayer match entry. Assigning Item moves the entry's Changed
 * subscription from the old entry to the new one. It then fills the panel with the opponent name,
 * a missing-opponent marker, a description that depends on phase and turn, and the visible buttons
 * and labels, and fades in. Later Changed events from the current entry refill the panel, and the
 * subscription is dropped on destroy. Play and result presses play the select sound and raise
 * their events.
 */
using UnityEngine;

[RequireComponent(typeof(TweenAlpha))]
public class MultiplayerMatchDetailUIController : MonoBehaviour 
{
	/// <summary>
	/// Localization keys for the description, one for each phase and turn owner; the result text is
	/// the same for both players.
	/// </summary>
	const string localBuildLocalization = "PlayNews_MultiplayerMatchPhase_BuildLocalDescription";
	const string remoteBuildLocalization = "PlayNews_MultiplayerMatchPhase_BuildRemoteDescription";
	const string localBattleLocalization = "PlayNews_MultiplayerMatchPhase_BattleLocalDescription";
	const string remoteBattleLocalization = "PlayNews_MultiplayerMatchPhase_BattleRemoteDescription";
	const string resultLocalization = "PlayNews_MultiplayerMatchPhase_ResultsDescription";
	
	public event System.Action<MultiplayerMatchDetailUIController> PlayMatchPressed;
	public event System.Action<MultiplayerMatchDetailUIController> MatchResultPressed;
	
	[SerializeField]
	private UILabel opponentName = null;
	public UILabel OpponentName
	{
		get
		{
			return opponentName;
		}
	}
	
	[SerializeField]
	private UILabel missingOpponentLabel = null;
	public UILabel MissingOpponentLabel
	{
		get
		{
			return missingOpponentLabel;
		}
	}
	
	[SerializeField]
	private UILabel itemDescription = null;
	public UILabel ItemDescription
	{
		get
		{
			return itemDescription;
		}
	}
	
	[SerializeField]
	private UIButton playButton = null;
	public UIButton PlayButton
	{
		get
		{
			return playButton;
		}
	}
	
	[SerializeField]
	private UIButton resultButton = null;
	public UIButton ResultButton
	{
		get
		{
			return resultButton;
		}
	}
	
	[SerializeField]
	private UILabel buildLabel = null;
	public UILabel BuildLabel 
	{
		get
		{
			return buildLabel;
		}
	}
	
	[SerializeField]
	private UILabel playLabel = null;
	public UILabel PlayLabel
	{
		get
		{
			return playLabel;
		}
	}
	
	private TweenAlpha fade = null;
	public TweenAlpha Fade
	{
		get
		{
			return fade ?? (fade = GetComponent<TweenAlpha>());
		}
	}
	
	private MultiplayerMatchEntry item = null;
	public MultiplayerMatchEntry Item
	{
		get
		{
			return item;
		}
		set
		{
			// Unsubscribing before the field changes stops the old entry from refreshing this
			// panel.
			EndListeningToEntryEvents();
			item = value;
			
			SetupDetailInfo();
			
			BeginListeningToEntryEvents();
		}
	}
	
	public void SetupDetailInfo()
	{
		// An entry without a network match leaves the panel unchanged and does not fade it in.
		if(Item == null || Item.GameNetworkMatch == null)
		{
			return;	
		}
		
		OpponentName.text = Item.OpponentName;
		
		// The marker is shown only while no opponent has been found.
		MissingOpponentLabel.gameObject.SetActive(!Item.OpponentFound);
		
		SetupDescriptionAndButtons();
		
		Fade.PlayForward();
	}
	
	private void SetupDescriptionAndButtons()
	{
		GameNetworkMatch.MatchPhase currentPhase = Item.GameNetworkMatch.CurrentPhase;
		
		bool isBuilding = currentPhase == GameNetworkMatch.MatchPhase.Build;
		bool isBattling = currentPhase == GameNetworkMatch.MatchPhase.Battle;
		bool isResult = currentPhase == GameNetworkMatch.MatchPhase.Result;
		
		// Result takes priority over the turn owner. In a phase other than Build, Battle or
		// Result, the description keeps its previous text.
		if(isResult)
		{
			ItemDescription.text = Localization.Get(resultLocalization);
		}
		else if(Item.IsPlayerTurn)
		{
			if(isBuilding)
			{
				ItemDescription.text =  Localization.Get(localBuildLocalization);
			}
			else if(isBattling)
			{
				ItemDescription.text = Localization.Get(localBattleLocalization);
			}
		}
		else
		{
			if(isBuilding)
			{
				ItemDescription.text = Localization.Get(remoteBuildLocalization);	
			}
			else if(isBattling)
			{
				ItemDescription.text = Localization.Get(remoteBattleLocalization);
			}
		}
		
		// Play shows only on the player's own turn in Build or Battle; e.g. the opponent's Battle
		// turn hides it. The result button shows only in Result.
		bool showPlayButton = Item.IsPlayerTurn && (isBuilding || isBattling);
		
		bool showResultButton = isResult;
		
		
		
		PlayButton.gameObject.SetActive(showPlayButton);
		ResultButton.gameObject.SetActive(showResultButton);
		
		// The battle and build labels follow the phase alone, whoever's turn it is.
		PlayLabel.gameObject.SetActive(isBattling);
		BuildLabel.gameObject.SetActive(isBuilding);
	}
	
	public void OnDestroy()
	{
		// Removes the handler so the entry no longer calls into a destroyed panel.
		EndListeningToEntryEvents();
	}
	
	public void OnPlayMatchPressed()
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		
		if(PlayMatchPressed != null)
		{
			PlayMatchPressed(this);	
		}
	}
	
	public void OnMatchResultPressed()
	{
		MusicController.SharedController.PlayMenuSelectSFX();
		
		if(MatchResultPressed != null)
		{
			MatchResultPressed(this);	
		}
	}
	
	private void BeginListeningToEntryEvents()
	{
		if(Item==null)
		{
			return;
		}
		
		Item.Changed += ItemChanged;
	}
	
	private void ItemChanged (MultiplayerMatchEntry item)
	{
		// Ignores events from any entry other than the current one.
		if(item == null || item != Item)
		{
			return;	
		}
		
		SetupDetailInfo();
	}
	
	private void EndListeningToEntryEvents()
	{
		if(Item==null)
		{
			return;
		}
		
		Item.Changed -= ItemChanged;
	}
}
