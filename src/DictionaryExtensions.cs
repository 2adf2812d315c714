using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

/// <summary>
/// Extension methods on Dictionary.
/// </summary>
public static class DictionaryExtensions
{
    /// <summary>
    /// Returns a new dictionary with the same entries in a random order (Fisher-Yates with
    /// UnityEngine.Random); the source is left unchanged.
    /// </summary>
    public static Dictionary<TKey, TValue> Shuffle<TKey, TValue>(this Dictionary<TKey, TValue> source)
    {
        List<KeyValuePair<TKey, TValue>> entries = source.ToList();
        for (int i = entries.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            (entries[i], entries[j]) = (entries[j], entries[i]);
        }
        return entries.ToDictionary(entry => entry.Key, entry => entry.Value);
    }
}
