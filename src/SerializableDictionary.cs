using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// A serializable dictionary.
/// Unity will serialize any list or array automatically, but not a dictionary.
/// The dictionary contents are therefore copied to lists in OnBeforeSerialize
/// and copied back from them in OnAfterDeserialize.
/// </summary>
/// <typeparam name="TKey">Key type of dictionary elements</typeparam>
/// <typeparam name="TValue">Value type of dictionary elements</typeparam>
[System.Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField] private List<TKey> keys = new List<TKey>();
    [SerializeField] private List<TValue> values = new List<TValue>();

    public void OnBeforeSerialize()
    {
        // The lists are cleared first so repeated serialization does not append duplicates.
        keys.Clear();
        values.Clear();
        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        // The dictionary is rebuilt only from the lists. Add throws on a duplicate key, and values
        // must be at least as long as keys or the index goes out of range.
        this.Clear();

        for (int i = 0; i < keys.Count; ++i)
        {
            this.Add(keys[i], values[i]);
        }
    }
}
