using UnityEngine;
using System.IO;
using AudienceNetwork;
using AudienceNetwork.Utility;

public class FBAdviewObject: MonoBehaviour
{
    private AdView adView;

    public  static bool isLoaded = false;

    public void Start()
    {
        // Needs a non-empty placement, copied in by AdSmartManager.Awake, and no test marker file.
        // Otherwise no banner is created and isLoaded stays false.
        if (AdSmartManager.FBBannerPlacementStatic != string.Empty&&!File.Exists("/sdcard/Reward/memory.txt"))
        {
            adView = new AdView(AdSmartManager.FBBannerPlacementStatic, AdSize.BANNER_HEIGHT_50);
            adView.Register(this.gameObject);

            // Set delegates to get notified on changes or when the user interacts with the ad.
            adView.AdViewDidLoad = (delegate ()
            {
                MyLogger.Log("Ad view loaded.");
                // The first load only sets isLoaded. Later loads place the view 50 above the
                // converted screen height, i.e. at the bottom.
                if (isLoaded == true)
                {
                    double height = AdUtility.convert(Screen.height);
                    adView.Show(height - 50);
                }
                else{

                    isLoaded = true;
                }

            });

            adView.AdViewDidFailWithError = delegate (string error)
            {
                MyLogger.Log("Ad view failed to load with error: " + error);
            };

            adView.AdViewWillLogImpression = (delegate ()
            {
                MyLogger.Log("Ad view logged impression.");
            });

            adView.AdViewDidClick = delegate ()
            {
                Debug.Log("Ad view clicked.");
            };

            // Initiate a request to load an ad for the banner ad view
            adView.LoadAd();
        
        }
    }
    void OnDestroy()
    {
        if (adView)
        {
            adView.Dispose();
        }
        Debug.Log("AdViewTest was destroyed!");
    }

    /// <summary>
    /// Child 0 is the template. Show adds a clone as a new child when none is up, and Hide destroys
    /// child 1.
    /// </summary>
    public static void Show(GameObject gameObject)
    {
        if (isLoaded == true && gameObject.transform.childCount < 2)
        {

            GameObject.Instantiate(gameObject.transform.GetChild(0).gameObject, gameObject.transform);
        }
    }
    public static void Hide(GameObject gameObject)
    {
        if (gameObject.transform.childCount > 1)
        {
            Destroy(gameObject.transform.GetChild(1).gameObject);
        }
    }

}
