using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 9 to 12: ads and the remote config, the ad test panel, own-app promotion and the gift box,
/// web links and the forced update.
/// </summary>
public class AdsTests : GameTest
{
    const string ConfigUrl = "http://configs.studio.example/cfg/9/com.studio.dressup.txt";
    const string PromoUrl = "https://configs.adhost.example/ads/SelfAdsAndroid.json";
    const string WebListing = "https://play.google.com/store/apps/details?id=com.studio.dressup";

    /// <summary>Writes the platform's promotion list (after a BOM) and its icons bundle, a zip of one PNG per app.</summary>
    void Promo(string features, string platform = "Android")
    {
        Web(PromoUrl.Replace("Android", platform), "\uFEFF{\"enableInterstitial\": true, \"version\": 3, \"items\": ["
            + "{\"appId\": \"com.studio.pets\", \"appLinkUrl\": \"https://store.example/pets\", \"title\": \"Pet Salon\", \"description\": \"Wash puppies\"},"
            + "{\"appId\": \"com.studio.cakes\", \"appLinkUrl\": \"https://store.example/cakes\", \"title\": \"Cake Shop\", \"description\": \"Bake cakes\"}],"
            + "\"features\": [" + features + "]}");
        using ZipArchive zip = ZipFile.Open(Path.Combine(webFolder, "configs.adhost.example/ads/selfads" + platform.ToLower() + ".unity3d"), ZipArchiveMode.Create);
        foreach (string app in new[] { "com.studio.pets", "com.studio.cakes", "com.studio.princess" })
        {
            using Stream entry = zip.CreateEntry(app + ".png").Open();
            entry.Write(new Texture2D(4, 4).EncodeToPNG());
        }
    }

    static string LastUrl() { return EngineHost.Output.Last(o => o.StartsWith("[url] ")).Substring(6); }

    /// <summary>Opens a mode from the Menu and returns once its scene has loaded.</summary>
    void OpenMode(string button)
    {
        Run("click Canvas/" + button, "click Canvas/PopupGoToScene(Clone)/BtnYes");
        for (int frame = 0; frame < 500 && EngineHost.ActiveScene == "Menu"; frame++)
        {
            Run("wait 0.02");
        }
    }

    // With the config the networks start, interstitials preload from 5 s, banners rotate from 10 s every 30 s.
    [Fact]
    public void AdsStartWhenTheConfigIsFound()
    {
        Web(ConfigUrl, "ANDROID_UPDATE_FORCE=false\n");
        Start();
        Run("wait 5.1");
        Assert.True(AppmediationAdManager.GetInstance().IsInterstitialReady());
        Run("wait 1.8");
        Assert.False(StartAppAdManager.isAdLoaded || ChartboostAdManager.hasAd() || Heyzap.HZVideoAd.IsAvailable());
        Run("wait 3");
        Assert.False(Printed("banner shown"));
        Run("wait 0.2");
        Assert.Equal(1, CountPrinted("[ad] banner shown: AppMediation"));
        Run("wait 2");
        Assert.True(StartAppAdManager.isAdLoaded && ChartboostAdManager.hasAd() && Heyzap.HZVideoAd.IsAvailable() && Heyzap.HZIncentivizedAd.IsAvailable());
        Run("wait 28.5");
        Assert.True(Printed("[ad] banner hidden: AppMediation"));
        Assert.NotNull(Find("Ads").transform.Find("FBBanner(Clone)"));
        Run("wait 30.5");
        Assert.Null(Find("Ads").transform.Find("FBBanner(Clone)"));
        Assert.Equal(2, CountPrinted("[ad] banner shown: AppMediation"));
        NoExceptions();
    }

    // A missing config shows one Audience Network banner and is retried every 30 s,
    // 15 more times; ConfigLoader then keeps the built-in links and no update is forced.
    [Fact]
    public void MissingConfigIsRetriedAndLinksFallBack()
    {
        Start();
        Run("wait 1");
        Assert.NotNull(Find("Ads").transform.Find("FBBanner(Clone)"));
        Run("wait 28.9");
        Assert.Equal(1, CountPrinted(ConfigUrl));
        Run("wait 0.2");
        Assert.Equal(2, CountPrinted(ConfigUrl));
        Run("wait 510");
        Assert.Equal(16, CountPrinted(ConfigUrl));
        Assert.False(Printed("banner shown"));
        Assert.Single(Find("Ads").transform.Cast<Transform>(), t => t.name == "FBBanner(Clone)");

        OpenMode("BtnPuzzle");
        Run("click Canvas/TopButtons/BtnMoreGames");
        Assert.Equal("https://play.google.com/store/apps/developer?id=Example+Games", LastUrl());
        Run("wait 16");
        Assert.False(Find("Canvas/PopupUpdate").activeSelf);
        NoExceptions();
    }

    // After the ad-free purchase there is no config fetch, no network, and the AdsPanel is hidden.
    [Fact]
    public void AdFreeSkipsConfigAndNetworks()
    {
        Purchaser.removeAds = true;
        Web(ConfigUrl, "ANDROID_UPDATE_FORCE=false\n");
        Start();
        Run("wait 45");
        Assert.False(Printed(ConfigUrl));
        Assert.False(Printed("[ad]"));
        Assert.Null(Find("Ads").transform.Find("FBBanner(Clone)"));
        Assert.False(StartAppAdManager.isAdLoaded || ChartboostAdManager.hasAd());

        OpenMode("BtnPuzzle");
        Run("wait 1");
        Assert.False(Find("Canvas/AdsPanel").activeSelf);
        NoExceptions();
    }

    // Interstitials are requested after save, screenshot and reset, and on every 30th item tap in Compare.
    [Fact]
    public void InterstitialsAfterSaveScreenshotResetAndThirtiethTap()
    {
        const string requested = "[ad] interstitial requested";
        Start();
        OpenMode("BtnPuzzle");
        Run("click Canvas/PanelDollSelection/ButtonDoll1", "wait 2", "click Canvas/TopButtons/BtnActions/Save", "wait 1");
        Assert.Equal(1, CountPrinted(requested));
        Run("click Canvas/TopButtons/BtnMakeScreenshotToGallery", "wait 2", "click Canvas/PopupScreenshot/Button");
        Assert.Equal(2, CountPrinted(requested));
        Run("click Canvas/TopButtons/BtnReset", "wait 1");
        Assert.Equal(3, CountPrinted(requested));

        Run("click Canvas/TopButtons/BtnHome", "wait 1");
        OpenMode("BtnCompare");
        Run("click Canvas/PanelDollSelection/ButtonDoll1", "wait 3");
        for (int i = 0; i < 29; i++)
        {
            Run("click Canvas/ScrollRectItems/PanelItems/BtnItem0");
        }
        Assert.Equal(3, CountPrinted(requested));
        Run("click Canvas/ScrollRectItems/PanelItems/BtnItem0");
        Assert.Equal(4, CountPrinted(requested));
        NoExceptions();
    }

    // The panel shows the product name; the marker file reveals Control, clears the scene, and
    // each number shows its network's ad when ready (1 and 5 never load, 8 is no network).
    [Fact]
    public void AdTestPanelShowsEachNetwork()
    {
        Web(ConfigUrl, "ANDROID_UPDATE_FORCE=false\n");
        Start();
        Run("wait 13", "scene AdTest");
        Assert.Equal("Dress Up", TextAt("AdWorking/Title"));
        Assert.False(Find("AdWorking/Control").activeSelf);
        Assert.NotNull(Object.FindObjectOfType<Doll>());

        const string marker = "/sdcard/Reward/memory.txt";
        string made = !Directory.Exists("/sdcard") ? "/sdcard" : !Directory.Exists("/sdcard/Reward") ? "/sdcard/Reward" : null;
        Directory.CreateDirectory("/sdcard/Reward");
        File.WriteAllText(marker, "");
        try
        {
            Run("scene AdTest", "wait 0.1");
        }
        finally
        {
            File.Delete(marker);
            if (made != null)
            {
                Directory.Delete(made, true);
            }
        }
        Assert.Equal("Dress Up", TextAt("AdWorking/Title"));
        Assert.True(Find("AdWorking/Control").activeInHierarchy);
        Assert.Null(GameObject.Find("Canvas"));
        Assert.Null(Object.FindObjectOfType<Doll>());
        Assert.Null(Object.FindObjectOfType<EquippableItem>());

        string[] shown = new[] { "", "AppMediation", "ad shown: StartApp OFFERWALL", "interstitial shown: Chartboost",
            "", "video shown: Heyzap", "incentivized video shown: Heyzap", "" };
        for (int i = 1; i <= 8; i++)
        {
            int before = EngineHost.Output.Count;
            Run("click AdWorking/Control/Btn" + i);
            string[] ads = EngineHost.Output.Skip(before).Where(o => o.StartsWith("[ad]")).ToArray();
            if (shown[i - 1] == "")
            {
                Assert.Empty(ads);
            }
            else
            {
                Assert.Contains(shown[i - 1], Assert.Single(ads));
            }
        }
        NoExceptions();
    }

    // The promo icon rotates every 30 s and opens the app's store link,
    // the full-screen promo shows a random app, and the gift box shows a feature app.
    [Fact]
    public void PromotionRotatesAndOpensStoreLinks()
    {
        Promo("{\"appId\": \"com.studio.princess\", \"appLinkUrl\": \"https://store.example/princess\", \"title\": \"Princess\", \"description\": \"Dress her\"}");
        Start();
        EngineHost.Platform = RuntimePlatform.Android;
        Image icon = Find("SelfAds/Icon").GetComponent<Image>();
        Run("wait 1");
        Sprite first = icon.sprite;
        Assert.Contains(first.name, new[] { "com.studio.pets", "com.studio.cakes" });
        Run("wait 29");
        Assert.Same(first, icon.sprite);
        Run("wait 1.5");
        Assert.NotSame(first, icon.sprite);
        Run("click SelfAds");
        Assert.Equal("market://details?id=" + icon.sprite.name, LastUrl());

        SelfAdsInterstitial.Show();
        Run("wait 0.1");
        Assert.True(Find("FBCanvas/SelfAdsInterstitial/Content").activeSelf);
        string title = TextAt("FBCanvas/SelfAdsInterstitial/Content/Title");
        Assert.Contains(title + "/" + TextAt("FBCanvas/SelfAdsInterstitial/Content/Description"), new[] { "Pet Salon/Wash puppies", "Cake Shop/Bake cakes" });
        Run("click FBCanvas/SelfAdsInterstitial/Content/ButtonPlay");
        Assert.Equal(title == "Pet Salon" ? "market://details?id=com.studio.pets" : "market://details?id=com.studio.cakes", LastUrl());

        for (int i = 0; i < 3; i++)
        {
            Run("click Canvas/BtnGiftBox", "wait 0.1");
            Assert.Equal("com.studio.princess", Find("Canvas/PopupGiftBox(Clone)/GiftBox/Image").GetComponent<Image>().sprite.name);
            Run("click Canvas/PopupGiftBox(Clone)/GiftBox", "wait 0.1");
            Assert.Equal("market://details?id=com.studio.princess", LastUrl());
        }
        NoExceptions();
    }

    // With no feature apps the gift box falls back to the items; on iOS the list and icons are the
    // iOS ones and links are appLinkUrl.
    [Fact]
    public void GiftBoxFallsBackToItems()
    {
        Promo("", "IOS");
        System.Environment.SetEnvironmentVariable("DRESSUP_PLATFORM", "IPhonePlayer");
        Start();
        System.Environment.SetEnvironmentVariable("DRESSUP_PLATFORM", null);
        Run("wait 1", "click SelfAds");
        Assert.Equal("https://store.example/" + Find("SelfAds/Icon").GetComponent<Image>().sprite.name.Substring(11), LastUrl());
        for (int i = 0; i < 4; i++)
        {
            Run("click Canvas/BtnGiftBox", "wait 0.1", "click Canvas/PopupGiftBox(Clone)/GiftBox", "wait 0.1");
            Assert.Contains(LastUrl(), new[] { "https://store.example/pets", "https://store.example/cakes" });
        }
        NoExceptions();
    }

    // Rate, more games and the gift box open the platform's links with the remote values, and
    // 15 s into a mode a forced newer version shows the update popup.
    [Fact]
    public void WebLinksAndForcedUpdate()
    {
        Web(ConfigUrl, "ANDROID_MORE_GAMES_WEB=https://store.example/more\nANDROID_GIFT_BOX_WEB=https://store.example/gift\n"
            + "ANDROID_UPDATE_VERSION=1.1\nANDROID_UPDATE_FORCE=true\n");
        Start();
        OpenMode("BtnPuzzle");
        Run("wait 1", "click Canvas/TopButtons/BtnGiveRating");
        Assert.Equal(WebListing, LastUrl());
        Run("click Canvas/TopButtons/BtnMoreGames");
        Assert.Equal("https://store.example/more", LastUrl());
        Run("wait 14.5");
        Assert.True(Find("Canvas/PopupUpdate").activeSelf);
        Run("click Canvas/PopupUpdate/BtnUpdate");
        Assert.Equal(WebListing, LastUrl());

        Run("click Canvas/TopButtons/BtnHome", "wait 1", "click Canvas/BtnGiftBox", "wait 0.1", "click Canvas/PopupGiftBox(Clone)/GiftBox");
        Assert.Equal("https://store.example/gift", LastUrl());
        NoExceptions();
    }

    // Android and iOS links, remote values over built-in ones (missing keys keep them), and
    // CheckUpdate's popup at 15 s opening the remote update link.
    [Fact]
    public void LinksPerPlatformAndUpdateTiming()
    {
        Web(ConfigUrl, "ANDROID_MORE_GAMES=market://search?q=pub:Studio\nIOS_GIFT_BOX=itms://gift\nANDROID_UPDATE_VERSION=0.9\n"
            + "ANDROID_UPDATE_FORCE=true\nANDROID_UPDATE_URL=market://details?id=com.studio.dressup2\n");
        Start();
        EngineHost.Platform = RuntimePlatform.Android;
        OpenMode("BtnPuzzle");
        Run("wait 14.9");
        Assert.False(Find("Canvas/PopupUpdate").activeSelf);
        Run("wait 0.2");
        Assert.True(Find("Canvas/PopupUpdate").activeSelf);
        Run("click Canvas/PopupUpdate/BtnUpdate");
        Assert.Equal("market://details?id=com.studio.dressup2", LastUrl());
        Run("click Canvas/TopButtons/BtnGiveRating");
        Assert.Equal("market://details?id=com.studio.dressup", LastUrl());
        Run("click Canvas/TopButtons/BtnMoreGames");
        Assert.Equal("market://search?q=pub:Studio", LastUrl());

        EngineHost.Platform = RuntimePlatform.IPhonePlayer;
        Run("click Canvas/TopButtons/BtnGiveRating");
        Assert.Equal("https://itunes.apple.com/app/example-app/id0000000000", LastUrl());
        Run("click Canvas/TopButtons/BtnMoreGames");
        Assert.Equal("itms://itunes.apple.com/artist/example-developer/id0000000000", LastUrl());
        Run("click Canvas/TopButtons/BtnHome", "wait 1", "click Canvas/BtnGiftBox", "wait 0.1", "click Canvas/PopupGiftBox(Clone)/GiftBox");
        Assert.Equal("itms://gift", LastUrl());
        NoExceptions();
    }
}
