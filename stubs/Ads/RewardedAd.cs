// Stand-in for a rewarded video ad service: an ad "loads" at once when the network has one to give
// (it does unless a test clears hasFill), and "playing" it reports at once whether it was watched.
using System;

namespace Ads
{
    public class RewardedAd
    {
        /// <summary>
        /// Whether the ad network has an ad to hand out when one is loaded.
        /// </summary>
        public static bool hasFill = true;

        bool m_isLoaded;

        public bool isReady
        {
            get { return m_isLoaded; }
        }

        public void Load()
        {
            m_isLoaded = hasFill;
        }

        /// <summary>
        /// Reports true (watched) when an ad was ready, false otherwise, then loads the next ad.
        /// </summary>
        public void Show(Action<bool> onFinished)
        {
            bool watched = m_isLoaded;
            m_isLoaded = false;
            Load();
            if (onFinished != null)
            {
                onFinished(watched);
            }
        }
    }
}
