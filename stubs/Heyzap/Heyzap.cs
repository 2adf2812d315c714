// Stand-in for an ad network SDK (not available here): a fetched ad is ready at once and stays
// ready until shown; showing prints it.
using UnityEngine;

namespace Heyzap
{
    /// <summary>
    /// Starts the network.
    /// </summary>
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        /// <summary>
        /// Nothing the player sees; ads still need their own Fetch.
        /// </summary>
        public static void Start(string publisherId, int flags)
        {
        }
    }

    /// <summary>
    /// Interstitial ad; nothing in the game fetches one, so it is never available.
    /// </summary>
    public static class HZInterstitialAd
    {
        private static bool ready;

        public static bool IsAvailable()
        {
            return ready;
        }

        public static void Show()
        {
            if (ready)
            {
                ready = false;
                EngineHost.Print("ad", "interstitial shown: Heyzap");
            }
        }
    }

    /// <summary>
    /// Video ad.
    /// </summary>
    public static class HZVideoAd
    {
        private static bool ready;

        public static void Fetch()
        {
            ready = true;
        }

        public static bool IsAvailable()
        {
            return ready;
        }

        public static void Show()
        {
            if (ready)
            {
                ready = false;
                EngineHost.Print("ad", "video shown: Heyzap");
            }
        }
    }

    /// <summary>
    /// Rewarded video ad; a show is watched to the end and reported to the display listener.
    /// </summary>
    public static class HZIncentivizedAd
    {
        /// <summary>
        /// Receives the ad's state changes, e.g. "incentivized_result_complete", and its tag.
        /// </summary>
        public delegate void AdDisplayListener(string state, string tag);

        private static bool ready;
        private static AdDisplayListener listener;

        public static void Fetch()
        {
            ready = true;
        }

        public static bool IsAvailable()
        {
            return ready;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Show()
        {
            if (ready)
            {
                ready = false;
                EngineHost.Print("ad", "incentivized video shown: Heyzap");
                listener?.Invoke("incentivized_result_complete", null);
            }
        }
    }
}
