/*
 * Singleton wrapper over the AppMediation SDK holding one bottom banner, one interstitial and one
 * rewarded video. InitBanner must run before ShowBanner or HideBanner, because bannerAd is null
 * until then. The banner's loaded state comes from the SDK's load event.
 */
using UnityEngine;
using System;
using AppMediation.Api;
using UnityEngine.UI;

public class AppmediationAdManager : MonoBehaviour
{
    private static AppmediationAdManager instance;
    void Awake()
    {
        if (null == instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public static AppmediationAdManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Set true by the first load event and never reset.
    /// </summary>
    bool isBannerLoad;
    public bool IsBannerLoaded()
    {
        return isBannerLoad;
    }

    AMBanner bannerAd;
    AMInterstitial interstitialAd;
    AMRewardedVideo rewardedVideoAd;

    public void HandleOnAdDidLoadBanner(object sender, EventArgs eArgs)
    {
        isBannerLoad = true;
    }
    public void InitBanner()
    {
        bannerAd = new AMBanner(AMBanner.Position.BOTTOM);
        bannerAd.OnAdDidLoad += HandleOnAdDidLoadBanner;
        bannerAd.Load();
    }
    /// <summary>
    /// The interstitial and the rewarded video are created and loaded together.
    /// </summary>
    public void InitAMInterstitial()
    {
        interstitialAd = new AMInterstitial();
        interstitialAd.Load();

        rewardedVideoAd = new AMRewardedVideo();
        rewardedVideoAd.Load();
    }
    /// <summary>
    /// False until InitAMInterstitial, which AdSmartManager runs 5 s after start, has created both
    /// fields.
    /// </summary>
    public bool IsInterstitialReady()
    {
        return interstitialAd != null && rewardedVideoAd != null && (interstitialAd.IsLoaded() || rewardedVideoAd.IsLoaded());
    }
    /// <summary>
    /// Random.Range(0, 4) on ints returns 0 to 3, so there is a one-in-four chance of preferring a
    /// loaded rewarded video. Otherwise the interstitial is tried first, then the rewarded video.
    /// Callers check IsInterstitialReady first, since both fields are null before
    /// InitAMInterstitial.
    /// </summary>
    public void ShowInterstitial()
    {
        if (UnityEngine.Random.Range(0, 4)==2 && rewardedVideoAd.IsLoaded())
        {
            rewardedVideoAd.Show();
        }
        else if (interstitialAd.IsLoaded())
        {
            interstitialAd.Show();
        }
        else if (rewardedVideoAd.IsLoaded())
        {
            rewardedVideoAd.Show();
        }
    }
    public void ShowBanner()
    {
        bannerAd.Show();
    }
    public void HideBanner()
    {

        bannerAd.Hide();
    }
}
