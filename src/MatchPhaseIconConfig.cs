/*
 * Serializable pairing of a match phase with the icon sprite name to show for it. Both values are
 * set in the inspector and are read-only in code.
 */
using UnityEngine;

[System.Serializable]
public class MatchPhaseIconConfig 
{
	[SerializeField]
	private GameNetworkMatch.MatchPhase phase;
	public GameNetworkMatch.MatchPhase Phase
	{
		get
		{
			return phase;
		}
	}
	
	[SerializeField]
	private string iconName = null;
	public string IconName
	{
		get
		{
			return iconName;
		}
	}
}
