using UnityEngine;

/// <summary>
/// The game's log, written through Debug.Log.
/// </summary>
public static class MyLogger
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
