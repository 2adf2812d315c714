// Stand-in for an ad mediation SDK (not available here): a loaded ad is ready at once; full-screen
// ads stay ready until shown, a loaded banner can be shown and hidden again and again.
using System;
using UnityEngine;

namespace AppMediation.Api
{
    /// <summary>
    /// Starts the SDK.
    /// </summary>
    public static class AMSDK
    {
        /// <summary>
        /// Nothing the player sees.
        /// </summary>
        public static void Init(string sdkKey)
        {
        }
    }

    /// <summary>
    /// A banner at the top or bottom of the screen.
    /// </summary>
    public class AMBanner
    {
        public enum Position
        {
            BOTTOM,
            TOP
        }

        public event EventHandler OnAdDidLoad;

        private bool m_Loaded;
        private bool m_Visible;

        /// <summary>
        /// The position only places the banner on a real screen; nothing here depends on it.
        /// </summary>
        public AMBanner(Position position)
        {
        }

        /// <summary>
        /// Loads at once and raises OnAdDidLoad.
        /// </summary>
        public void Load()
        {
            m_Loaded = true;
            OnAdDidLoad?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (m_Loaded && !m_Visible)
            {
                m_Visible = true;
                EngineHost.Print("ad", "banner shown: AppMediation");
            }
        }

        public void Hide()
        {
            if (m_Visible)
            {
                m_Visible = false;
                EngineHost.Print("ad", "banner hidden: AppMediation");
            }
        }
    }

    /// <summary>
    /// Full-screen interstitial.
    /// </summary>
    public class AMInterstitial
    {
        private bool m_Loaded;

        protected virtual string Kind { get { return "interstitial"; } }

        public void Load()
        {
            m_Loaded = true;
        }

        public bool IsLoaded()
        {
            return m_Loaded;
        }

        public void Show()
        {
            if (m_Loaded)
            {
                m_Loaded = false;
                EngineHost.Print("ad", Kind + " shown: AppMediation");
            }
        }
    }

    /// <summary>
    /// Full-screen rewarded video, loaded and shown like the interstitial.
    /// </summary>
    public class AMRewardedVideo : AMInterstitial
    {
        protected override string Kind { get { return "rewarded video"; } }
    }
}
