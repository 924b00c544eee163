/*
 * Base for a chain of builders. Each one listens to the progress and finished events of the
 * builder before it and raises its own events for the next one. Subclasses override the empty
 * hooks.
 */
using UnityEngine;
using System;

public class Builder : MonoBehaviour
{
	protected bool builderCompleted;
	public bool BuilderCompleted
	{
		get
		{
			return builderCompleted;
		}
	}

	private Builder previousBuilder;
	public Builder PreviousBuilder
	{
		get
		{
			return previousBuilder;
		}
		set
		{
			// Detaching from the old builder before the swap stops a replaced builder from still
			// calling into this one. Attaching afterwards subscribes to the new value, and
			// assigning null only detaches.
			EndListeningToPreviousBuilderEvents();
			previousBuilder = value;
			BeginListeningToPreviousBuilderEvents();
		}
	}

	public virtual ICombatZone Zone
	{
		get
		{
			return null;
		}
	}

	public virtual void Build()
	{
	}

	public virtual void BeginListeningToPreviousBuilderEvents()
	{
		if (PreviousBuilder == null)
		{
			return;
		}
		PreviousBuilder.BuildingProgressed += ListenedBuilderBuildingProgressed;
		PreviousBuilder.BuildingFinished += ListenedBuilderBuildingFinished;
	}

	public virtual void EndListeningToPreviousBuilderEvents()
	{
		if (PreviousBuilder == null)
		{
			return;
		}
		PreviousBuilder.BuildingProgressed -= ListenedBuilderBuildingProgressed;
		PreviousBuilder.BuildingFinished -= ListenedBuilderBuildingFinished;
	}

	public event Action<Builder> BuildingProgressed;
	public event Action<Builder> BuildingFinished;
	public event Action<Builder> AutoBuildingFinished;
	public event Action<Builder> ZoneChanged;
	public event Action<Builder> BuilderReady;

	public virtual void AddActor(Actor actorPrefab)
	{
	}

	public virtual void RemoveActor(Actor actor)
	{
	}
	
	public virtual void ListenedBuilderBuildingProgressed(Builder builder)
	{
	}
	
	public virtual void ListenedBuilderBuildingFinished(Builder builder)
	{
	}

	/// <summary>
	/// Each Notify method raises one event with this builder as the argument, so a following
	/// builder can check which builder spoke.
	/// </summary>
	public virtual void NotifyBuildingProgressed()
	{
		BuildingProgressed.Notify(this);
	}

	public virtual void NotifyAutoBuildingFinished()
	{
		AutoBuildingFinished.Notify(this);
	}
	
	public virtual void NotifyBuildingFinished()
	{
		BuildingFinished.Notify(this);
	}
	
	public virtual void NotifyZoneChanged()
	{
		ZoneChanged.Notify(this);
	}
	
	public virtual void NotifyBuilderIsReady()
	{
		BuilderReady.Notify(this);
	}
}
