// Stand-in for an ad network SDK (not available here): a cached ad is ready at once for its
// location and stays ready until shown; showing prints it.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    /// <summary>
    /// A named place in the game where ads are cached and shown.
    /// </summary>
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string m_Name;

        private CBLocation(string name)
        {
            m_Name = name;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }

    /// <summary>
    /// Caches and shows interstitials and rewarded videos per location.
    /// </summary>
    public static class Chartboost
    {
        private static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
        private static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();

        public static void cacheInterstitial(CBLocation location)
        {
            interstitials.Add(location);
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return interstitials.Contains(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (interstitials.Remove(location))
            {
                EngineHost.Print("ad", "interstitial shown: Chartboost " + location);
            }
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            rewardedVideos.Add(location);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return rewardedVideos.Contains(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (rewardedVideos.Remove(location))
            {
                EngineHost.Print("ad", "rewarded video shown: Chartboost " + location);
            }
        }
    }
}
