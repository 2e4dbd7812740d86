/*
 * Copies every entry of right into left, overwriting values for keys both hold, so right wins on
 * conflicts.
 */
using System.Collections.Generic;

namespace Hydra.IEnumerable;

public static class DictionaryExtent
{
    public static void MergeRight<TKey, TValue>(this Dictionary<TKey, TValue> left, Dictionary<TKey, TValue> right) where TKey : notnull
    {
        foreach (KeyValuePair<TKey, TValue> keyValue in right)
        {
            left[keyValue.Key] = keyValue.Value;
        }
    }
}
