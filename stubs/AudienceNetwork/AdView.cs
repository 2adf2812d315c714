// Stand-in for an ad network SDK's banner view (not available here): a load succeeds at once and
// raises AdViewDidLoad; a loaded banner can be shown and prints it.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50
    }

    /// <summary>
    /// A banner ad view for one placement; true while not disposed.
    /// </summary>
    public class AdView : IDisposable
    {
        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        public Action AdViewWillLogImpression;
        public Action AdViewDidClick;

        private bool m_Loaded;
        private bool m_Disposed;

        /// <summary>
        /// Placement and size only matter to the real network; nothing here depends on them.
        /// </summary>
        public AdView(string placementId, AdSize size)
        {
        }

        /// <summary>
        /// Ties the view to the object that owns it; nothing the player sees.
        /// </summary>
        public void Register(GameObject owner)
        {
        }

        public void LoadAd()
        {
            m_Loaded = true;
            AdViewDidLoad?.Invoke();
        }

        /// <summary>
        /// Shows the loaded banner at height y.
        /// </summary>
        public void Show(double y)
        {
            if (m_Loaded && !m_Disposed)
            {
                EngineHost.Print("ad", "banner shown: AudienceNetwork");
            }
        }

        public void Dispose()
        {
            m_Disposed = true;
        }

        public static implicit operator bool(AdView view)
        {
            return view != null && !view.m_Disposed;
        }
    }
}

namespace AudienceNetwork.Utility
{
    /// <summary>
    /// Unit conversion between screen pixels and the network's units.
    /// </summary>
    public static class AdUtility
    {
        /// <summary>
        /// Pixels and the network's units are the same here, so the value comes back unchanged.
        /// </summary>
        public static double convert(double value)
        {
            return value;
        }
    }
}
