/*
 * Lazily reads the music and sound switches from PlayerPrefs on the first get and writes each
 * change straight back, so the values stay in step with what SoundButton stores.
 */
using UnityEngine;

/// <summary>
/// Switches persisted as SoundButton saves them, "isOn" or "isOff".
/// </summary>
public static class MyAudioSettings
{
	private static bool areSettingsLoaded = false;
	private static bool isMusicOn;
	private static bool isSoundOn;
	public static bool IsMusicOn { 
        get {
            Load();
            return isMusicOn;
        }
        set {
            isMusicOn = value;
            PlayerPrefs.SetString("music", (isMusicOn ? "isOn" : "isOff"));
        }
    }
	public static bool IsSoundOn { 
        get {
            Load();
            return isSoundOn;
        }
        set {
            isSoundOn = value;
            PlayerPrefs.SetString("sound", (isSoundOn ? "isOn" : "isOff"));
        }
    }

	private static void Load()
	{
        if (areSettingsLoaded)
        {
            return;
        }
		// Only an explicit "isOff" turns a switch off; a missing or unrecognised stored value
		// counts as on.
		isMusicOn = PlayerPrefs.GetString("music") == "isOff" ? false : true;
		isSoundOn = PlayerPrefs.GetString("sound") == "isOff" ? false : true;
		areSettingsLoaded = true;
	}
}
