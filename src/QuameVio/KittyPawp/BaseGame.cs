using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The Game scene's game: knows which level is being played.
    /// </summary>
    public class BaseGame : MonoBehaviour
    {
        static int s_currentLevelIndex;

        public static int CurrentLevelIndex()
        {
            return s_currentLevelIndex;
        }

        /// <summary>
        /// Chooses the level that the Game scene plays when it loads.
        /// </summary>
        public static void SetCurrentLevelIndex(int levelIndex)
        {
            s_currentLevelIndex = levelIndex;
        }

        void Awake()
        {
            AnalyticsManager analyticsManager = FindObjectOfType<AnalyticsManager>();
            if (analyticsManager != null && analyticsManager.analyticsServices.Length == 0)
            {
                analyticsManager.analyticsServices = new IAnalyticsService[] { new DDNAAnalyticsService() };
            }
        }
    }
}
