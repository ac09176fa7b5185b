/*
 * Two-level dictionary: an outer key selects an inner dictionary that holds values by a second
 * key.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public MultiKeyDictionary() : base() { }
    /// <summary>
    /// Reading a missing outer key adds and returns an empty inner dictionary.
    /// </summary>
    new public Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!this.ContainsKey(key))
            {
                this.Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> value;
            this.TryGetValue(key, out value);
            return value;
        }
    }
    /// <summary>
    /// Checks both keys without adding entries.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> dict;
        TryGetValue(key1, out dict);
        if (dict == null)
        {
            return false;
        }
        return dict.ContainsKey(key2);
    }
}
