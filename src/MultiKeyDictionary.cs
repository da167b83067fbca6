/*
 * Dictionary of dictionaries: reading this[key1] creates and stores an empty inner dictionary for
 * a missing key, while ContainsKey(key1, key2) only looks and never adds.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{

    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        { 
            if (!base.ContainsKey(key))
            {
                base.Add(key, new Dictionary<T2, T3>());
            }  
            Dictionary<T2, T3> o; base.TryGetValue(key, out o); return o;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> o; base.TryGetValue(key1, out o);
        if (o == null)
        {
            return false;
        }
        return o.ContainsKey(key2);
    }

}
