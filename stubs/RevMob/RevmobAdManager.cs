// Stand-in for an ad network's manager component (not available here): nothing in the game loads
// its ads, so it never has one ready, but its instance exists so ad rotations step past it.
using UnityEngine;

/// <summary>
/// Banner and interstitial of one network; instanse is the first live one.
/// </summary>
public class RevmobAdManager : MonoBehaviour
{
    public static RevmobAdManager instanse;

    private bool m_BannerReady;
    private bool m_BannerVisible;
    private bool m_InterstitialReady;

    void Awake()
    {
        if (instanse == null)
        {
            instanse = this;
        }
    }

    public bool isBannerReady()
    {
        return m_BannerReady;
    }

    public void ShowBanner()
    {
        if (m_BannerReady && !m_BannerVisible)
        {
            m_BannerVisible = true;
            EngineHost.Print("ad", "banner shown: Revmob");
        }
    }

    public void HideBanner()
    {
        if (m_BannerVisible)
        {
            m_BannerVisible = false;
            EngineHost.Print("ad", "banner hidden: Revmob");
        }
    }

    public bool isIntersitialReady()
    {
        return m_InterstitialReady;
    }

    public void ShowIntersitial()
    {
        if (m_InterstitialReady)
        {
            m_InterstitialReady = false;
            EngineHost.Print("ad", "interstitial shown: Revmob");
        }
    }
}
