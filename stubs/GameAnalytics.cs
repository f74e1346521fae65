// Stand-in for the GameAnalytics SDK (namespace GameAnalyticsSDK): sends nothing, logs each call.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Complete
    }

    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Debug.Log("GameAnalytics: initialized");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Debug.Log("GameAnalytics: " + progressionStatus + " " + progression01 + " " + score);
        }
    }
}
