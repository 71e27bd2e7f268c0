// Stand-in for the GameAnalytics plug-in (GameAnalyticsSDK.GameAnalytics). Only the member the game
// calls: a design event is logged with its value.

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            UnityEngine.Debug.Log("GameAnalytics: " + eventName + " = " + eventValue);
        }
    }
}
