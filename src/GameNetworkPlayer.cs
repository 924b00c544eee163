/*
 * Base for a network player with an identifier, an alias and a profile photo. Subclasses supply
 * SetupInfo.
 */
using UnityEngine;

public abstract class GameNetworkPlayer
{
	public abstract void SetupInfo();

	private string identifier;
	public string Identifier
	{
		get
		{
			return identifier;
		}
		set
		{
			identifier = value;
		}
	}

	private string alias;
	public string Alias
	{
		get
		{
			return alias;
		}
		set
		{
			// The alias is stored after RemoveQuotes is applied, not exactly as given.
			alias = value.RemoveQuotes();
		}
	}

	private Texture2D profilePhoto;
	public Texture2D ProfilePhoto
	{
		get
		{
			return profilePhoto;
		}
		set
		{
			profilePhoto = value;
		}
	}
}
