/*
 * Wraps plugin player info. Assigning Player copies its name and id into the base Alias and
 * Identifier through SetupInfo; assigning null changes neither.
 */
using System;

using Prime31;

public class PlayGamesPlayer : GameNetworkPlayer
{
	#region Properties

	private GPGPlayerInfo player;

	#endregion

	#region Object initialization

	public PlayGamesPlayer()
	{
	}

	#endregion

	#region Methods

	public GPGPlayerInfo Player
	{
		get
		{
			return player;
		}
		set
		{
			player = value;
			SetupInfo();
		}
	}

	#endregion

	#region GameNetworkPlayer

	public override void SetupInfo()
	{
		if (Player == null)
		{
			return;
		}

		Alias = Player.name;
		// Overwrites any Identifier set earlier.
		Identifier = Player.playerId;
	}

	#endregion
}
