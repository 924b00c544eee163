/*
 * List cell for one multiplayer match entry. It shows the opponent's name and picture and a turn
 * icon, chosen by phase from the player's or the opponent's icon list. It refreshes when its entry
 * raises Changed and when the game network reports refreshed info with the same match identifier;
 * it subscribes to both while enabled. Table and Index are set from outside, and presses are
 * relayed through Pressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerMatchItemUIController : MonoBehaviour 
{	
	public event System.Action<MultiplayerMatchItemUIController> Pressed;
	
	[SerializeField]
	private UISprite background = null;
	public UISprite Background
	{
		get
		{
			return background;
		}
	}
	
	[SerializeField]
	private UILabel titleLabel = null;
	public UILabel TitleLabel 
	{
		get
		{
			return titleLabel;
		}
	}
	
	[SerializeField]
	private UITexture opponentPicture = null;
	public UITexture OpponentPicture
	{
		get
		{
			return opponentPicture;
		}
	}
	
	[SerializeField]
	private UISprite turnIcon = null;
	public UISprite TurnIcon
	{
		get
		{
			return turnIcon;
		}
	}
	
	[SerializeField]
	private List<MatchPhaseIconConfig> playerPhaseConfigs = null;
	public List<MatchPhaseIconConfig> PlayerPhaseConfigs 
	{
		get
		{
			return playerPhaseConfigs;
		}
	}
	
	[SerializeField]
	private List<MatchPhaseIconConfig> opponentPhaseConfigs = null;
	public List<MatchPhaseIconConfig> OpponentPhaseConfigs 
	{
		get
		{
			return opponentPhaseConfigs;
		}
	}
	
	public MultiplayerMatchTableUIController Table
	{
		get;
		set;	
	}
	
	public int Index
	{
		get;
		set;	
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
			EndListeningToEntryEvents();
			item = value;
			
			// SetupUI reads Item.OpponentName directly, so this setter expects a non-null entry.
			SetupUI();
			
			BeginListeningToEntryEvents();
		}
	}
	
	private bool selected = false;
	public bool Selected
	{
		get
		{
			return selected;
		}
		set
		{
			selected = value;
		}
	}
	
	public void SetupUI()
	{			
		TitleLabel.text = Item.OpponentName;
		SetupTurnIcon();	
		
		// A null picture keeps whatever texture was shown before.
		if(Item.OpponentPicture != null)
		{
			OpponentPicture.mainTexture = Item.OpponentPicture;	
		}
	}
	
	private void SetupTurnIcon()
	{		
		if(Item==null || Item.GameNetworkMatch == null)
		{
			return;	
		}
		
		// The list is chosen by turn owner; e.g. the player's turn in Battle uses the
		// PlayerPhaseConfigs entry whose Phase is Battle.
		if(Item.IsPlayerTurn)
		{
			foreach(MatchPhaseIconConfig config in PlayerPhaseConfigs)
			{
				if(Item.GameNetworkMatch.CurrentPhase.Equals(config.Phase))
				{
					// Only the first config with a matching phase is used, and an empty icon name
					// stops the search and keeps the current sprite.
					if(string.IsNullOrEmpty(config.IconName))
					{
						break;
					}
	
					TurnIcon.spriteName = config.IconName;	
					break;
				}
			}	
		}
		else
		{
			foreach(MatchPhaseIconConfig config in OpponentPhaseConfigs)
			{
				if(Item.GameNetworkMatch.CurrentPhase.Equals(config.Phase))
				{
					if(string.IsNullOrEmpty(config.IconName))
					{
						break;
					}
					
					TurnIcon.spriteName = config.IconName;	
					break;
				}
			}	
		}
	}

	#region Event Callbacks
	
	public void OnEnable()
	{
		GameNetwork.Instance.MatchInfoRefreshed += MatchInfoWasRefreshed;
		BeginListeningToEntryEvents();
	}

	public void OnDisable()
	{
		// Instance is touched here only when IsInstanceCreated reports that one exists.
		if (GameNetwork.IsInstanceCreated)
		{
			GameNetwork.Instance.MatchInfoRefreshed -= MatchInfoWasRefreshed;
		}
		
		EndListeningToEntryEvents();
	}
	
	private void MatchInfoWasRefreshed(GameNetwork gameNetwork, GameNetworkMatch match)
	{	
		// Compares by match identifier; a refresh that arrives while Item or its match is null is ignored.
		if(gameNetwork == null || match == null || Item == null || Item.GameNetworkMatch == null || !match.MatchIdentifier.Equals(Item.GameNetworkMatch.MatchIdentifier))
		{
			return;
		}
		
		SetupUI();
	}

	public void ButtonWasPressed()
	{
		if (Pressed != null)
		{
			Pressed(this);	
		}
	}

	private void BeginListeningToEntryEvents ()
	{
		if(Item==null)
		{
			return;
		}
		
		// Removing before adding keeps at most one registration, because both OnEnable and the
		// Item setter call this method.
		Item.Changed -= ItemChanged;
		Item.Changed += ItemChanged;
	}

	private void ItemChanged (MultiplayerMatchEntry item)
	{
		// Ignores events from any entry other than the current one.
		if(item == null || item != Item)
		{
			return;	
		}
		
		SetupUI();
	}
	
	private void EndListeningToEntryEvents ()
	{
		if(Item==null)
		{
			return;
		}
		
		Item.Changed -= ItemChanged;
	}
	
	#endregion
}
