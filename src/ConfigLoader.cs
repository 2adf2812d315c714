using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Reads values from the app's remote config, a text file of KEY=VALUE lines at the address
/// AdSmartManager uses.
/// </summary>
public static class ConfigLoader
{
    /// <summary>
    /// Downloads the config in a coroutine on owner and calls callback with the key's value, or
    /// with defaultValue when the download fails or the key is missing.
    /// </summary>
    public static void GetValueForKeyAsync(string key, string defaultValue, Action<string> callback, MonoBehaviour owner)
    {
        owner.StartCoroutine(LoadValue(key, defaultValue, callback));
    }

    private static IEnumerator LoadValue(string key, string defaultValue, Action<string> callback)
    {
        string url = AdSmartManager.CONFIG_WEBSITE + AdSmartManager.VERSION_CONFIG + "/" + Application.identifier + ".txt";
        WWW www = new WWW(url);
        yield return www;

        string value = defaultValue;
        if (string.IsNullOrEmpty(www.error))
        {
            // The first '=' splits a line, so a value may itself contain '='.
            foreach (string line in www.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0 && line.Substring(0, separator).Trim() == key)
                {
                    value = line.Substring(separator + 1).Trim();
                    break;
                }
            }
        }
        callback(value);
    }
}
