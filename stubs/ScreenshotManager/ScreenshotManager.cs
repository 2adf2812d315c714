// Stand-in for the screenshot-to-album package (not available here): writes a blank PNG of the
// screen size into a folder under the persistent data path.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves "screenshots" into an album folder and reports the saved path.
/// </summary>
public static class ScreenshotManager
{
    /// <summary>
    /// Raised with the file path once a screenshot is written; never raised when writing fails.
    /// </summary>
    public static event Action<string> ScreenshotFinishedSaving;

    /// <summary>
    /// Waits for the end of the frame, then writes albumName/fileName under the persistent data
    /// path. The callback flag is accepted as given; the event is always raised on success.
    /// </summary>
    public static IEnumerator Save(string fileName, string albumName, bool callback)
    {
        yield return new WaitForEndOfFrame();
        string folder = Path.Combine(Application.persistentDataPath, albumName);
        string path = Path.Combine(folder, fileName);
        try
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            yield break;
        }
        EngineHost.Print("file", "written " + path);
        ScreenshotFinishedSaving?.Invoke(path);
    }
}
