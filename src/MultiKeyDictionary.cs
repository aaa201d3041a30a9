/*
 * Two-level dictionary: an outer key maps to an inner dictionary of values, read as dict[k1][k2].
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<Key1, Key2, T> : Dictionary<Key1, Dictionary<Key2, T>>
{
    public new Dictionary<Key2, T> this[Key1 key]
    {
        get
        {
            // Reading a missing outer key adds and returns an empty inner dictionary instead of
            // throwing.
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<Key2, T>());
            }
            TryGetValue(key, out var result);
            return result;
        }
    }

    public bool ContainsKey(Key1 key1, Key2 key2)
    {
        TryGetValue(key1, out var result);
        if (result == null) return false;
        return result.ContainsKey(key2);
    }
}
