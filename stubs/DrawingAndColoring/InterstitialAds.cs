// Stand-in for the drawing-and-colouring kit's interstitial ad component (not available here):
// nothing loads its ad network, so it never has an ad ready.
using UnityEngine;

namespace IndieStudio.DrawingAndColoring.Logic
{
    /// <summary>
    /// The kit's interstitial ad; instance is the first live one.
    /// </summary>
    public class InterstitialAds : MonoBehaviour
    {
        public static InterstitialAds instance;

        /// <summary>
        /// Whether an ad is ready; nothing in the game loads one.
        /// </summary>
        public bool isLoaded;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        public void ShowInterstitial()
        {
            if (isLoaded)
            {
                isLoaded = false;
                EngineHost.Print("ad", "interstitial shown: InterstitialAds");
            }
        }

        /// <summary>
        /// Asks for an interstitial; shown only when the instance has one loaded.
        /// </summary>
        public static void Show()
        {
            EngineHost.Print("ad", "interstitial requested");
            if (instance != null && instance.isLoaded)
            {
                instance.ShowInterstitial();
            }
        }
    }
}

