/*
 * Float version of the linear attribute: offsets are added and factors are multiplied as plain
 * floats, so a base of 10 with offset 2 and factor 1.5 composes to (10 + 2) * 1.5 = 18.
 */
using System;

[Serializable]
public class FloatLinearAttribute : LinearAttribute<float>
{
    #region - Constructors -

    public FloatLinearAttribute(){}
   
    public FloatLinearAttribute(FloatLinearAttribute attribute) : base(attribute)
    {
        
    }
    
    public FloatLinearAttribute(float baseValue)
    {
        BaseValue = baseValue;
    }

    #endregion

    #region - Instance Methods/Properties -

    public override float Sum(float a, float b)
    {
        return a + b;
    }

    public override float Multiply(float a, float b)
    {
        return a * b;
    }

    #endregion
}
