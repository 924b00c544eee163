/*
 * Vector3 linear attribute: offsets add component by component and factors scale through
 * Vector3.Scale. For example, (1,2,3) with factor (2,0,1) gives (2,0,3).
 */
using System;
using UnityEngine;

[Serializable]
public class Vector3LinearAttribute : LinearAttribute<Vector3>
{
    #region - Constructors -

    public Vector3LinearAttribute(){}

    #endregion
    
    #region - Instance Methods/Properties -

    public override Vector3 Sum(Vector3 a, Vector3 b)
    {
        return a + b;
    }
    
    public override Vector3 Multiply(Vector3 a, Vector3 b)
    {
        return Vector3.Scale(a, b);
    }

    #endregion
}
