using UnityEngine;

/// <summary>
/// Switches persisted as ints, 1 for on and 0 for off.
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
            // Setting does not call Load, and a later first get reloads what was just written.
            PlayerPrefs.SetInt("music", (isMusicOn ? 1 : 0));
        }
    }
	public static bool IsSoundOn { 
        get {
            Load();
            return isSoundOn;
        }
        set {
            isSoundOn = value;
            PlayerPrefs.SetInt("sound", (isSoundOn ? 1 : 0));
        }
    }

	/// <summary>
	/// Reads prefs once, on the first get. A missing key counts as on.
	/// </summary>
	private static void Load()
	{
        if (areSettingsLoaded)
        {
            return;
        }
		isMusicOn = PlayerPrefs.GetInt("music", 1) == 0 ? false : true;
		isSoundOn = PlayerPrefs.GetInt("sound", 1) == 0 ? false : true;
		areSettingsLoaded = true;
	}
}
