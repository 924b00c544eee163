/*
 * Subclasses define how a value is written out and read back.
 */
using UnityEngine;


public abstract class Serializer<Representation>
{
	public abstract void Serialize(Representation representation);
    /// <summary>
    /// With no parameters, the subclass must supply its own source.
    /// </summary>
    public abstract Representation Deserialize();
}
