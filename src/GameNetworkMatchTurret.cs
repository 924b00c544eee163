/*
 * A turret as stored in match data: only the archive items of its selected blocks, in a list
 * created lazily.
 */
using System.Collections.Generic;

public class GameNetworkMatchTurret
{
	public GameNetworkMatchTurret()
	{
	}

	private List<BlockArchiveItem> selectedBlocks;
	public List<BlockArchiveItem> SelectedBlocks
	{
		get
		{
			return selectedBlocks ?? (selectedBlocks = new List<BlockArchiveItem>());
		}
	}
}
