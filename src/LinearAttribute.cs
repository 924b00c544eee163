/*
 * Combines a base value with named offsets and named factors into a cached composite value. The
 * composite is the base, then every offset added through Sum, then every factor applied through
 * Multiply; subclasses supply Sum and Multiply. Changing the base, setting an entry or reading the
 * Offsets or Factors dictionaries marks the cache dirty and raises DidUpdate. The next read of
 * CompositeValue recomputes the value and clears the flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public abstract class LinearAttribute<AttributeType>
{
    #region - Instance Variables -

    /// <summary>
    /// Raised each time the attribute is marked dirty, before any recomputation. Handlers that read
    /// CompositeValue get the new value.
    /// </summary>
    public event Action<LinearAttribute<AttributeType>> DidUpdate;

    private bool needsUpdate = true;
    private AttributeType compositeValue;

    [SerializeField] private AttributeType baseValue;
    private Dictionary<string, AttributeType> offsets = new Dictionary<string, AttributeType>();
    private Dictionary<string, AttributeType> factors = new Dictionary<string, AttributeType>();

    #endregion

    #region - Constructors -

    public LinearAttribute(){}
    
    /// <summary>
    /// Entries are copied key by key into this instance's own dictionaries. Reading the source's
    /// Factors and Offsets also marks the source dirty and raises its DidUpdate.
    /// </summary>
    public LinearAttribute(LinearAttribute<AttributeType> attribute)
    {
        BaseValue = attribute.BaseValue;
        SetFactors(attribute.Factors);
        SetOffsets(attribute.Offsets);
    }
    
    #endregion

    #region - Instance Methods/Properties -

    private bool NeedsUpdate
    {
        get { return needsUpdate; }
        set 
        {
            needsUpdate = value;
            // Only marking dirty notifies. UpdateCompositeValue clears the flag through this
            // setter without raising the event.
            if(needsUpdate)
                EventUtilities.Notify(DidUpdate, this);
        }
    }

    public AttributeType CompositeValue
    {
        get 
        {
            if(needsUpdate) 
                UpdateCompositeValue();
            
            return compositeValue;
        }
    }
    
    private void UpdateCompositeValue()
    {
        // All offsets are applied before any factor, so factors also scale the offsets. For
        // example, base 10 with offsets 2 and 3 and a factor of 2 gives (10 + 2 + 3) * 2 = 30.
        compositeValue = BaseValue;
        
        foreach(AttributeType offset in offsets.Values)
        {
            compositeValue = Sum(compositeValue, offset);
        }
        
        foreach(AttributeType factor in factors.Values)
        {
            compositeValue = Multiply(compositeValue, factor); 
        }

        NeedsUpdate = false;
    }

    public abstract AttributeType Sum(AttributeType a, AttributeType b);

    public abstract AttributeType Multiply(AttributeType a, AttributeType b);

    public AttributeType BaseValue
    {
        get { return baseValue; }
        set
        {
            baseValue = value;
            NeedsUpdate = true;
        } 
    }

    /// <summary>
    /// The getter marks the attribute dirty because it returns the live dictionary, and edits made
    /// to it bypass SetOffset. Factors works the same way.
    /// </summary>
    public Dictionary<string, AttributeType> Offsets
    {
        get 
        {
            NeedsUpdate = true;
            return offsets; 
        } 
    }

    /// <summary>
    /// An unknown name returns the type's default, such as 0 or a zero vector, instead of throwing.
    /// </summary>
    public AttributeType GetOffset(string name)
    {
        if(!offsets.ContainsKey(name))
            return default(AttributeType);
        
        return offsets[name];
    }
    public void SetOffset(string name, AttributeType value)
    {
        // The indexer adds a new entry or overwrites an existing one, so setting a name twice
        // keeps only the last value.
        offsets[name] = value;
        NeedsUpdate = true;
    }
    public void SetOffsets(Dictionary<string, AttributeType> offsetsToAdd)
    {
        foreach(string key in offsetsToAdd.Keys)
        {
            SetOffset(key, offsetsToAdd[key]);
        }
    }
    
    public Dictionary<string, AttributeType> Factors
    {
        get 
        {
            NeedsUpdate = true;
            return factors; 
        } 
    }

    public AttributeType GetFactor(string name)
    {
        if(!factors.ContainsKey(name))
            return default(AttributeType);
        
        return factors[name];
    }
    public void SetFactor(string name, AttributeType value)
    {
        factors[name] = value;
        NeedsUpdate = true;
    }
    public void SetFactors(Dictionary<string, AttributeType> factorsToAdd)
    {
        foreach(string key in factorsToAdd.Keys)
        {
            SetFactor(key, factorsToAdd[key]);
        }
    }

    #endregion
}
