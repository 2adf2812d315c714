/*
 * Runs one persistent ad controller that, unless ads were removed by purchase, downloads a remote
 * config file and, once that succeeds, starts several ad SDKs, staggers their interstitial loads
 * and rotates a banner among providers. A failed download shows the Facebook banner clone through
 * FBAdviewObject instead and retries after 30 seconds, up to 15 retries. Show and Hide share the
 * static adIndex. Show records which provider it just displayed, and Hide hides that same
 * provider, so the two are meant to alternate. The static instance supplies the GameObject whose
 * child holds the Facebook banner template.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
public class AdSmartManager : MonoBehaviour
{
    /// <summary>
    /// The first AdSmartManager to wake is kept here. Later copies destroy themselves. Show and
    /// Hide use its gameObject for the Facebook banner.
    /// </summary>
    static AdSmartManager instance;

    /// <summary>
    /// Set only in LoadAsyncConfig: true after a download with no error, false after a failed one.
    /// </summary>
    public static bool CONFIG_SHOW_ADS;

    /// <summary>
    /// Counts config retries. Retrying stops once it reaches 15.
    /// </summary>
    int count;
    public const string CONFIG_WEBSITE = "http://configs.studio.example/cfg/";

    /// <summary>
    /// Becomes a path segment of the config URL. For example, version 9 and identifier com.a.b give
    /// CONFIG_WEBSITE + "9/com.a.b.txt".
    /// </summary>
    public static int VERSION_CONFIG = 9;

    public string HeyzapAdsId = string.Empty;
    public string AppLovinSdkKey = string.Empty;
    public string AppmediationSdkKey = string.Empty;

    /// <summary>
    /// Inspector-set placement IDs. Awake copies only FBBannerPlacement and FBNativePlacement to
    /// the statics below.
    /// </summary>
    public string FBBannerPlacement = string.Empty;
    public string FBNativePlacement = string.Empty;
    public string IOS_FBBannerPlacement = string.Empty;
    public string IOS_FBNativePlacement = string.Empty;
    /// <summary>
    /// Static copies let code without a reference read the placements. FBAdviewObject.Start reads
    /// the banner one.
    /// </summary>
    public static string FBNativePlacementStatic = string.Empty;
    public static string FBBannerPlacementStatic = string.Empty;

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
        // This runs even on a duplicate that is being destroyed, since Destroy is deferred. The
        // last instance to wake therefore sets the statics.
        FBNativePlacementStatic = FBNativePlacement;
        FBBannerPlacementStatic = FBBannerPlacement;
    }
    void Start()
    {
        // With ads removed, no config is fetched, no SDK starts and no rotation runs.
        if (Purchaser.isRemoveAds())
        {
            StartApp.StartAppWrapper.disableReturnAds();
            return;
        }
        // Starting at 2 makes the first Show try RevMob first (case 2).
        adIndex = 2;
        if (Application.platform == RuntimePlatform.Android)
        {
            // Android only: calls the Audience Network Java class's static
            // setIsChildDirected(true) through JNI.
            AndroidJavaObject adSettings = new AndroidJavaObject("com.facebook.ads.AdSettings");
            adSettings.CallStatic("setIsChildDirected", true);
        }
        StartCoroutine(LoadAsyncConfig());
    }
    IEnumerator LoadAsyncConfig()
    {
        string configFileURL = CONFIG_WEBSITE + VERSION_CONFIG + "/" + Application.identifier + ".txt";
        WWW www = new WWW(configFileURL);
        // Suspends the coroutine until the download finishes.
        yield return www;

        // Success is judged only by an empty error string. The downloaded text itself is never
        // read.
        if (String.IsNullOrEmpty(www.error))
        {
            CONFIG_SHOW_ADS = true;
            StartAdsPlease();
            // Removes a fallback banner clone left by an earlier failed attempt.
            FBAdviewObject.Hide(gameObject);
        }
        else
        {
            CONFIG_SHOW_ADS = false;
            FBAdviewObject.Show(gameObject);
            // Each retry starts a new coroutine, and this one then ends. With the limit of 15
            // there are at most 16 attempts, spaced at least 30 seconds apart.
            yield return new WaitForSeconds(30);
            if (count < 15)
            {
                count++;
                StartCoroutine(LoadAsyncConfig());
            }
        }
    }
  
    void StartAdsPlease()
    {
        // The banner loads asynchronously. Its loaded flag is set later by
        // HandleOnAdDidLoadBanner, so early Show calls may skip this provider.
        Heyzap.HeyzapAds.Start(HeyzapAdsId, Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
        AppMediation.Api.AMSDK.Init(AppmediationSdkKey);
        StartApp.StartAppWrapper.init();
        AppmediationAdManager.GetInstance().InitBanner();

        // Rotation and interstitial loading run side by side.
        StartCoroutine(RotatorAds());

        StartCoroutine(LoadInterstitialAds());
    }
    IEnumerator LoadInterstitialAds()
    {
        // Loads are staggered. Counted from this coroutine's start, they begin at 5, 7, 9, 11 and
        // 12 seconds.
        yield return new WaitForSeconds(5);
        AppmediationAdManager.GetInstance().InitAMInterstitial();
        yield return new WaitForSeconds(2);
        StartAppAdManager.loadAd();
        yield return new WaitForSeconds(2);
        ChartboostAdManager.loadAd();
        yield return new WaitForSeconds(2);
        Heyzap.HZVideoAd.Fetch();
        yield return new WaitForSeconds(1);
        Heyzap.HZIncentivizedAd.Fetch();
        yield return new WaitForSeconds(2);
    }
    /// <summary>
    /// After a 10 second delay, each cycle shows a banner for 30 seconds, hides it and pauses half
    /// a second. Ad removal is checked only after a hide, so the loop exits with the banner hidden.
    /// </summary>
    IEnumerator RotatorAds()
    {
        yield return new WaitForSeconds(10);
        while (true)
        {
            Show();
            yield return new WaitForSeconds(30);
            Hide();
            yield return new WaitForSeconds(.5f);
            if (Purchaser.isRemoveAds()) break;
        }
    }
    void OnDestroy()
    {
        StopCoroutine("RotatorAds");
    }
    /// <summary>
    /// Records the last provider shown: 0 and 2 mean the Appmediation banner, 1 means Facebook and
    /// 3 means RevMob.
    /// </summary>
    static int adIndex = 0;
    /// <summary>
    /// Does nothing on Android TV. Each case tries the providers in a fixed order that begins after
    /// the current one, and stores the index of the one it shows. If none is ready, adIndex is left
    /// unchanged and nothing appears. Example: at adIndex 2 with RevMob not ready and the
    /// Appmediation banner loaded, the Appmediation banner shows and adIndex becomes 0. The next
    /// Show then tries Facebook first.
    /// </summary>
    public static void Show()
    {
        // adIndex is set before each show call, so if that call throws, the exception is discarded
        // but the index has still moved on.
        try {
            if (!DetectAndroidTV.IsAndroidTV())
            {
                switch (adIndex)
                {
                    case 0:
                        if (FBAdviewObject.isLoaded)
                        {
                            adIndex = 1;
                            FBAdviewObject.Show(instance.gameObject);
                        }
                        else
                      if (AppmediationAdManager.GetInstance().IsBannerLoaded())
                        {
                            adIndex = 2;
                            AppmediationAdManager.GetInstance().ShowBanner();
                        }
                        else if (RevmobAdManager.instanse.isBannerReady())
                        {
                            adIndex = 3;
                            RevmobAdManager.instanse.ShowBanner();
                        }
                        else if (AppmediationAdManager.GetInstance().IsBannerLoaded())
                        {
                            adIndex = 0;
                            AppmediationAdManager.GetInstance().ShowBanner();
                        }
                        break;
                    case 1:
                        if (AppmediationAdManager.GetInstance().IsBannerLoaded())
                        {
                            adIndex = 2;
                            AppmediationAdManager.GetInstance().ShowBanner();
                        }
                        else if (RevmobAdManager.instanse.isBannerReady())
                        {
                            adIndex = 3;
                            RevmobAdManager.instanse.ShowBanner();
                        }
                        else if (AppmediationAdManager.GetInstance().IsBannerLoaded())
                        {
                            adIndex = 0;
                            AppmediationAdManager.GetInstance().ShowBanner();
                        }
                        else if (FBAdviewObject.isLoaded)
                        {
                            adIndex = 1;
                            FBAdviewObject.Show(instance.gameObject);
                        }
                        break;
                    case 2:
                        if (RevmobAdManager.instanse.isBannerReady())
                        {
                            adIndex = 3;
                            RevmobAdManager.instanse.ShowBanner();
                        }
                        else if (AppmediationAdManager.GetInstance().IsBannerLoaded())
                        {
                            adIndex = 0;
                            AppmediationAdManager.GetInstance().ShowBanner();
                        }
                        else if (FBAdviewObject.isLoaded)
                        {
                            adIndex = 1;
                            FBAdviewObject.Show(instance.gameObject);
                        }
                        else if (AppmediationAdManager.GetInstance().IsBannerLoaded())
                        {
                            adIndex = 2;
                            AppmediationAdManager.GetInstance().ShowBanner();
                        }
                        break;
                    case 3:
                        if (AppmediationAdManager.GetInstance().IsBannerLoaded())
                        {
                            adIndex = 0;
                            AppmediationAdManager.GetInstance().ShowBanner();
                        }
                        else if (FBAdviewObject.isLoaded)
                        {
                            adIndex = 1;
                            FBAdviewObject.Show(instance.gameObject);
                        }
                        else if (AppmediationAdManager.GetInstance().IsBannerLoaded())
                        {
                            adIndex = 2;
                            AppmediationAdManager.GetInstance().ShowBanner();
                        }
                        else if (RevmobAdManager.instanse.isBannerReady())
                        {
                            adIndex = 3;
                            RevmobAdManager.instanse.ShowBanner();
                        }
                        break;
                    default:
                        break;
                }
            }
        } catch (Exception) { }
    }

    /// <summary>
    /// Hides whichever provider adIndex names. If the preceding Show displayed nothing, this acts
    /// on the provider recorded earlier. Exceptions are discarded here too.
    /// </summary>
    public static void Hide()
    {
        try {
            switch (adIndex)
            {
                case 0: AppmediationAdManager.GetInstance().HideBanner(); break;
                case 1: FBAdviewObject.Hide(instance.gameObject); break;
                case 2: AppmediationAdManager.GetInstance().HideBanner(); break;
                case 3: RevmobAdManager.instanse.HideBanner(); break;
                default: break;
            }
        } catch (Exception) { }
    }
}
