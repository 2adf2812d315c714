using UnityEngine;

/// <summary>
/// Tells whether the game runs on an Android TV, where banners are skipped and the remote moves
/// the selection.
/// </summary>
public static class DetectAndroidTV
{
    /// <summary>
    /// Android's Configuration.UI_MODE_TYPE_TELEVISION.
    /// </summary>
    private const int UI_MODE_TYPE_TELEVISION = 4;

    /// <summary>
    /// The answer, once asked.
    /// </summary>
    private static bool? isAndroidTV;

    /// <summary>
    /// False off Android. On Android, asks the activity's UiModeManager for the current mode type,
    /// once a run.
    /// </summary>
    public static bool IsAndroidTV()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return false;
        }
        if (isAndroidTV == null)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject uiModeManager = activity.Call<AndroidJavaObject>("getSystemService", "uimode");
            isAndroidTV = uiModeManager.Call<int>("getCurrentModeType") == UI_MODE_TYPE_TELEVISION;
        }
        return isAndroidTV.Value;
    }
}
