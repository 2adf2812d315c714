// Stand-in for an ad network SDK (not available here): a loaded ad is ready at once (the listener
// hears onReceiveAd) and stays ready until shown; showing prints it.
using UnityEngine;

namespace StartApp
{
    /// <summary>
    /// Loads and shows one full-screen ad at a time.
    /// </summary>
    public static class StartAppWrapper
    {
        public enum AdMode
        {
            OFFERWALL,
            AUTOMATIC,
            REWARDED_VIDEO,
            FULLPAGE
        }

        /// <summary>
        /// Told whether a load succeeded.
        /// </summary>
        public interface AdEventListener
        {
            void onReceiveAd();
            void onFailedToReceiveAd();
        }

        private static AdMode? loadedMode;

        /// <summary>
        /// Nothing the player sees.
        /// </summary>
        public static void init()
        {
        }

        /// <summary>
        /// Nothing the player sees: no ad is shown when the player returns to the app, and none is
        /// shown here anyway.
        /// </summary>
        public static void disableReturnAds()
        {
        }

        public static void loadAd(AdMode mode, AdEventListener listener)
        {
            loadedMode = mode;
            listener.onReceiveAd();
        }

        public static void showAd()
        {
            if (loadedMode != null)
            {
                EngineHost.Print("ad", "ad shown: StartApp " + loadedMode);
                loadedMode = null;
            }
        }
    }
}
