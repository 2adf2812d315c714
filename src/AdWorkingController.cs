/*
 * Test screen: when the file /sdcard/Reward/memory.txt exists, it enables the "Control" child,
 * stops the music, destroys the game's canvas and scene objects and unloads unused assets. The
 * title is set to the product name in every case. Interstitial lets a tester show a chosen
 * network's full-screen ad by number.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
public class AdWorkingController : MonoBehaviour
{
    public Text theTile;
    // Use this for initialization
    void Start()
    {
        // With isTV fixed at false, only the file's existence decides.
        bool isTV = false;
       if (isTV || File.Exists("/sdcard/Reward/memory.txt"))
        {
            transform.Find("Control").gameObject.SetActive(true);
            Music.Stop();
            Destroy(GameObject.Find("Canvas"));

            Destroy(FindObjectOfType<Doll>().gameObject);
            Destroy(FindObjectOfType<EquippableItem>().gameObject);
            Destroy(GameObject.Find("[DOTween]"));
            Destroy(GameObject.Find("BgSoundCtrl"));
            Destroy(GameObject.Find("ThumbCamera"));
            Destroy(GameObject.Find("ScreenshotsMaker"));
            Destroy(GameObject.Find("Cloud Particles"));
            // Frees assets left unreferenced by the objects destroyed above.
            Resources.UnloadUnusedAssets();

        }

        theTile.text = Application.productName;
    }

    /// <summary>
    /// Parses the number in the given Text: 1 is RevMob, 2 Appmediation, 3 StartApp, 4 Chartboost,
    /// and 5 to 7 are the Heyzap interstitial, video and incentivized ads. Non-numeric text throws.
    /// Other numbers do nothing. Each case shows an ad only if its readiness check passes.
    /// </summary>
    public void Interstitial(Text index)
    {
        switch (int.Parse(index.text))
        {
            case 1: if (RevmobAdManager.instanse.isIntersitialReady())
        RevmobAdManager.instanse.ShowIntersitial();break;
            case 2:
                if (AppmediationAdManager.GetInstance().IsInterstitialReady())
                AppmediationAdManager.GetInstance().ShowInterstitial();
                break;
            case 3: if (StartAppAdManager.isAdLoaded) StartAppAdManager.showAd(); break;
            case 4: if (ChartboostAdManager.hasAd()) ChartboostAdManager.showAd(); break;
            case 5: if (Heyzap.HZInterstitialAd.IsAvailable()) Heyzap.HZInterstitialAd.Show(); break;
            case 6: if (Heyzap.HZVideoAd.IsAvailable()) Heyzap.HZVideoAd.Show(); break;
            case 7: if (Heyzap.HZIncentivizedAd.IsAvailable()) Heyzap.HZIncentivizedAd.Show(); break;
            default: break;
        }
    }
}
