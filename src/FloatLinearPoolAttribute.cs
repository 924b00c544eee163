/*
 * Tracks a current amount measured against the composite of a float linear attribute. It starts
 * lazily at total times a default percentage, and it can store the current share back as that
 * percentage.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatLinearPoolAttribute
{
    #region - Instance Variables -

    /// <summary>
    /// NaN means the value has not been computed yet. The next read of CurrentValue fills it in,
    /// and Reset puts NaN back.
    /// </summary>
    private float currentValue = float.NaN;

    [SerializeField] private FloatLinearAttribute total;
    [SerializeField] private float defaultPercentage;
    
    #endregion

    #region - Instance Methods/Properties -

    public FloatLinearAttribute Total { get { return total; } }
    public float DefaultPercentage { get { return defaultPercentage; } }

    public float CurrentValue
    {
        get 
        {
            if(float.IsNaN(currentValue))
                currentValue = Total.CompositeValue * DefaultPercentage;

            return currentValue;
        }
        set 
        {
            currentValue = value;
        }
    }

    public void Reset()
    {
        currentValue = float.NaN;
    }

    public void SnapshotDefaultPercentage()
    {
        // A total of 200 with a current value of 50 stores 0.25. A zero total gives infinity, or
        // NaN when the current value is also zero.
        defaultPercentage = CurrentValue/Total.CompositeValue;
    }
    
    #endregion
}
