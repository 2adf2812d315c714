// Stand-in for an ad network's native ad popup content (not available here): loading prints the ad
// the popup shows.
using UnityEngine;

/// <summary>
/// Native ad shown inside a popup.
/// </summary>
public class FBNativeAds : MonoBehaviour
{
    public void LoadAd()
    {
        EngineHost.Print("ad", "native ad shown: AudienceNetwork in " + name);
    }
}
