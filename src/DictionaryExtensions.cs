using System;
using System.Collections.Generic;
using System.Linq;

public static class DictionaryExtensions
{
    /// <summary>
    /// Gets all key values that have a value the same as the given value.
    /// </summary>
    /// <typeparam name="TKey">The key type of the Dictionary.</typeparam>
    /// <typeparam name="TValue">The value type of the Dictionary.</typeparam>
    /// <param name="dict">The Dictionary to check for key value pairs.</param>
    /// <param name="val">The value to find key.</param>
    /// <returns>A sequence of all keys from the given value.</returns>
    public static IEnumerable<TKey> GetKeysForValue<TKey, TValue>(this Dictionary<TKey, TValue> dict, TValue val)
    {
        if (dict == null)
        {
            return null;
        }
        else
        {
            // Evaluated lazily, so the result reflects the dictionary when it is enumerated.
            // Changing the dictionary during enumeration throws.
            return dict.Keys.Where(k => dict[k].Equals(val));
        }
    }
}
