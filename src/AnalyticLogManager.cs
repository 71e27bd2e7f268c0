using GameAnalyticsSDK;

/// <summary>
/// Sends one GameAnalytics design event, with its value, for each thing the game logs.
/// </summary>
public static class AnalyticLogManager
{
    public static void ClassicModeStartCount() { GameAnalytics.NewDesignEvent("ClassicModeStart", 1); }
    public static void RushModeStartCount() { GameAnalytics.NewDesignEvent("RushModeStart", 1); }
    public static void ClassicScore(int score) { GameAnalytics.NewDesignEvent("ClassicScore", score); }
    public static void ClassicSurviveTime(int seconds) { GameAnalytics.NewDesignEvent("ClassicSurviveTime", seconds); }
    public static void ClassicKillCount(int kills) { GameAnalytics.NewDesignEvent("ClassicKillCount", kills); }
    public static void UserLevels(int level) { GameAnalytics.NewDesignEvent("UserLevel", level); }
    public static void UnlockVeteranSkin(int id) { GameAnalytics.NewDesignEvent("UnlockVeteranSkin", id); }
    public static void UnlockPremiumSkin(int id) { GameAnalytics.NewDesignEvent("UnlockPremiumSkin", id); }
    public static void HourlyBonusClick(bool isAvailable) { GameAnalytics.NewDesignEvent("HourlyBonusClick", isAvailable ? 1 : 0); }
    public static void ShowDailyMissionPanel(bool hasMission) { GameAnalytics.NewDesignEvent("ShowDailyMissionPanel", hasMission ? 1 : 0); }
    public static void CompleteMission(int index) { GameAnalytics.NewDesignEvent("CompleteMission", index); }
    public static void ShareCount() { GameAnalytics.NewDesignEvent("Share", 1); }
    public static void InnAppClicked(int packNumber) { GameAnalytics.NewDesignEvent("InAppClicked", packNumber); }
    public static void InnAppBuy(string productId) { GameAnalytics.NewDesignEvent("InAppBuy:" + productId, 1); }
    public static void VideoRequestTotal() { GameAnalytics.NewDesignEvent("VideoRequest", 1); }
    public static void VideoForCoin() { GameAnalytics.NewDesignEvent("VideoForCoin", 1); }
    public static void VideoForMassBosster() { GameAnalytics.NewDesignEvent("VideoForMassBooster", 1); }
    public static void VideoForXPbooster() { GameAnalytics.NewDesignEvent("VideoForXPBooster", 1); }
}
