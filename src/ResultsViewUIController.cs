/*
 * Fills in the end-of-match results screen. SetupUI works from a Turret: a turret with only its
 * base blocks means defeat, and the valor reward line is hidden when nothing was earned.
 * SetupMultiplayerUI then reworks the screen for a networked match, taking the outcome, the total
 * valor and one line per battle from the match data. Both paths set LocalPlayerLost for callers to
 * read afterwards. Numbers reach the labels through their JFGUILocalize parameters rather than
 * through their text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResultsViewUIController : MonoBehaviour 
{
	#region constants

	private const string localWonLocalization = "PlayNews_MultiplayerMatch_YouWonDescription";
	private const string localLostLocalization = "PlayNews_MultiplayerMatch_YouLostDescription";
    private const string remoteWonLocalization = "PlayNews_MultiplayerMatch_OpponentWonDescription";
    private const string remoteLostLocalization = "PlayNews_MultiplayerMatch_OpponentLostDescription";

	#endregion

	#region serialized fields

	[SerializeField]
	private UILabel matchResultLabel = null;

	[SerializeField]
	private UIWidget multiplayerMatches = null;

	[SerializeField]
	private List<UILabel> multiplayerMatchesResultLabels = null;

	[SerializeField]
	private UILabel matchRewardLabel = null;

	[SerializeField]
	private UILabel multiplayerMatchEndDescription = null;

	[SerializeField]
	private UISprite matchResultSprite = null;

	[SerializeField]
	private UISprite valorIcon = null;

    [SerializeField]
    private UISprite background = null;

    [SerializeField]
	private string defeatSpriteName = null;

	[SerializeField]
	private string vitorySpriteName = null;

	#endregion 

	#region private fields

	/// <summary>
	/// Set by SetupUI or SetMultiplayerResult, and false until one of them runs.
	/// </summary>
	private bool localPlayerLost;
	/// <summary>
	/// Set only by SetupMultiplayerUI, so it stays 0 after a single-player SetupUI.
	/// </summary>
	private int totalReward;

	#endregion

	#region properties

	public UILabel MatchResultLabel { get { return matchResultLabel; } }
	public UIWidget MultiplayerMatches { get { return multiplayerMatches; } }
	public List<UILabel> MultiplayerMatchesResultLabels { get { return multiplayerMatchesResultLabels; } }
	public UILabel MatchRewardLabel { get { return matchRewardLabel; } }
	public UILabel MultiplayerMatchEndDescription { get { return multiplayerMatchEndDescription; } }
	public UISprite MatchResultSprite { get { return matchResultSprite; } }
	public UISprite ValorIcon { get { return valorIcon; } }
    public UISprite Background { get { return background; } }
    public string DefeatSpriteName { get { return defeatSpriteName; } }
	public string VitorySpriteName { get { return vitorySpriteName; } }

	public bool LocalPlayerLost { get { return localPlayerLost; } }
	public int TotalReward { get { return totalReward; } }

	#endregion

	#region public methods

	public void SetupUI (Turret turret)
	{
		// A null turret leaves every label and sprite as it was.
		if (turret == null)
		{
			return;
		}

		SetResultLabel(turret);
		RefreshLabelText(MatchRewardLabel, turret.Reward);

		// Uses the same test as SetResultLabel, so the sprite always agrees with the result text.
		if (turret.HasOnlyBaseBlocks)
		{
			localPlayerLost = true;
			MatchResultSprite.spriteName = DefeatSpriteName;
		}
		else
		{
			localPlayerLost = false;
			MatchResultSprite.spriteName = VitorySpriteName;
		}

		bool isMultiplayerMatch = MatchController.SharedController.MatchConfig.Category == MatchConfig.MatchCategory.Multiplayer;

		// The reward label and icon are hidden if any one of the three conditions holds, and
		// nothing in this class turns them back on.
		if (StoryMissionsController.SharedController.IsCurrentStoryMissionCompleted() || 
			turret.Reward == 0 || isMultiplayerMatch) // no valor earned
		{
			MatchRewardLabel.gameObject.SetActive(false);
			ValorIcon.gameObject.SetActive(false);
		}

		MultiplayerMatchEndDescription.gameObject.SetActive(isMultiplayerMatch);
	}

	public void SetupMultiplayerUI (GameNetworkMatch match)
	{
		if (match == null || 
			Background == null ||
			MultiplayerMatches == null)
		{
			return;
		}
        
        Background.color = new Color(Background.color.r, Background.color.g, Background.color.b, 0.95f);
        // Lowers the bottom anchor by 70 units per result label, so 3 labels move it by 210. The
        // shift adds up again on every call.
        MultiplayerMatches.bottomAnchor.absolute -= 70 * MultiplayerMatchesResultLabels.Count;
		
        MultiplayerMatches.gameObject.SetActive(true);
		// Outcomes must be worked out before the local participant's Outcome is read on the next
		// line.
		match.CalculateOutcomesIfNeeded();

        SetMultiplayerResult(match.LocalParticipant.Outcome);
        totalReward = match.MatchData.GetTotalValor(match.LocalParticipant);

		var battleResults = match.MatchData.GetParticipantBattleResults(match.LocalParticipant);
        foreach(var battle in battleResults)
        {
            // Each battle's label slot is its position in the results list, found with IndexOf.
            var index = battleResults.IndexOf(battle);
            if (index >= MultiplayerMatchesResultLabels.Count)
            {
                // Returning once the labels run out also skips the reward refresh after the loop.
                return;
            }

			// Local battles get fixed texts. The remote player's battles get a key whose text
			// takes the opponent's alias as its parameter.
			if (battle.IsLocalBattle)
			{
				if (battle.BattleOutcome == GameNetworkBattleResult.Outcome.Won)
				{
					MultiplayerMatchesResultLabels[index].text = Localization.Get(localWonLocalization);
				}
				else
				{
					MultiplayerMatchesResultLabels[index].text = Localization.Get(localLostLocalization);
				}
			}
			else
			{
				var playerAlias = match.RemoteParticipant.Player.Alias;
				if (battle.BattleOutcome == GameNetworkBattleResult.Outcome.Won)
				{
					// A Won outcome selects the opponent-lost key, and any other outcome selects
					// the opponent-won key.
					RefreshLabelText(MultiplayerMatchesResultLabels[index], playerAlias, remoteLostLocalization);
				}
				else
				{
					RefreshLabelText(MultiplayerMatchesResultLabels[index], playerAlias, remoteWonLocalization);
				}
			}
        }
		
        RefreshLabelText(MatchRewardLabel, totalReward);
	}

	#endregion

	#region private methods

	private void SetResultLabel (Turret turret)
	{
		MatchResultLabel.text = turret.HasOnlyBaseBlocks ? Localization.Get("MatchResults_Defeat") : Localization.Get("MatchResults_Victory");
	}

	/// <summary>
	/// A tie shows the victory sprite with a draw label and counts as not lost. Every outcome other
	/// than Won or Tied counts as a defeat.
	/// </summary>
	private void SetMultiplayerResult (GameNetworkParticipant.MatchOutcome outcome)
	{
		if (outcome == GameNetworkParticipant.MatchOutcome.Won)
		{
			localPlayerLost = false;
			MatchResultSprite.spriteName = VitorySpriteName;
			MatchResultLabel.text = Localization.Get("MatchResults_Victory");
		}
		else if (outcome == GameNetworkParticipant.MatchOutcome.Tied)
		{
			localPlayerLost = false;
			MatchResultSprite.spriteName = VitorySpriteName;
			MatchResultLabel.text = Localization.Get("MatchResults_Draw");
		}
		else
		{
			localPlayerLost = true;
			MatchResultSprite.spriteName = DefeatSpriteName;
			MatchResultLabel.text = Localization.Get("MatchResults_Defeat");
		}
	}

	/// <summary>
	/// Replaces the label's localization parameters with the number as a single string, so 120
	/// becomes ["120"]. A label without JFGUILocalize is left unchanged.
	/// </summary>
	private void RefreshLabelText (UILabel label, int param)
	{
		var localize = label.GetComponent<JFGUILocalize>();
		if (localize == null)
		{
			return;
		}

		var parameters = new List<string>();
		parameters.Add(param.ToString());
		localize.Parameters = parameters;
	}

	/// <summary>
	/// Works like the overload above but also switches the localization key, so the same label can
	/// show a different sentence with the text as its parameter.
	/// </summary>
	private void RefreshLabelText (UILabel label, string param, string localizationKey)
	{
		var localize = label.GetComponent<JFGUILocalize>();
		if (localize == null)
		{
			return;
		}

		localize.Key = localizationKey;

		var parameters = new List<string>();
		parameters.Add(param);
		localize.Parameters = parameters;
	}

	#endregion

}
