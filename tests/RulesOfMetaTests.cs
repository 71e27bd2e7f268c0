/*
 * Checks the rules behind the meta screens by setting prefs or Items fields directly, calling one
 * handler through Run, and comparing the Shows output, which joins several shown values with
 * spaces. Build rebuilds the scene on the same save folder as a new launch does. Tests that count
 * launches or read stored dates call it between steps. logs collects every Unity log message, and
 * the rate and ad tests count matching lines in it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static MetaTests;

/// <summary>The rules the meta jobs rest on: rewards, bonus text, cloud merge, store, rate count, missions, ads, notifications.</summary>
public class RulesOfMetaTests : SceneTest
{
    [Fact]
    public void MissionRewardIsGoldWhenItsBoosterIsOwned()
    {
        int[] gold = { 100, 100, 500, 500 }; // rewards 1 to 4 (= mission index): hourly mass, hourly XP, daily mass, daily XP
        for (int i = 0; i < 4; i++)
        {
            // Mission index i+1 selects reward i. In this first pass no booster is owned, so each
            // reward marks its booster usable instead of paying gold.
            PlayerPrefs.SetInt("currentMissionIndex", i + 1);
            Run("call GUImanager.SetMissionRewardPanel");
        }
        // After the first pass, coins are unchanged at 50 and all four booster-use marks are
        // active.
        Assert.Equal("50 active active active active", Shows("GUImanager.cointCountPlayerHasText", "BoostControl.mass1use", "BoostControl.xp1use", "BoostControl.mass2use", "BoostControl.xp2use"));
        for (int i = 0; i < 4; i++)
        {
            // Coins are reset to 50 each time, so the expected total is 50 plus that reward's
            // gold, e.g. 550 for a daily reward.
            Items.coinCountPlayerHas = 50;
            PlayerPrefs.SetInt("currentMissionIndex", i + 1);
            Run("call GUImanager.SetMissionRewardPanel");
            Assert.Equal("got " + gold[i] + " golds " + (50 + gold[i]) + " active", Shows("GUImanager.rewardText", "GUImanager.cointCountPlayerHasText", "GUImanager.rewardVisualGold"));
        }
    }

    [Fact]
    public void HourlyCountdownPadsAndEndsReady()
    {
        // With 65 s left, the rebuilt scene shows "01m : 0Xs": minutes and seconds padded to two
        // digits.
        Items.nextHourlyBonusDate = DateTime.Now.AddSeconds(65).ToString();
        Build();
        Run("wait 0.1");
        Assert.Matches(@"^01m : 0\ds$", Show("GUImanager.hourlyRemainingTimeText"));
        Assert.Equal("active", Show("GUImanager.hourlyGoWait"));
        // After 67 s the wait has run out, and the ready state replaces the waiting one.
        Run("wait 67");
        Assert.Equal("active inactive", Shows("GUImanager.hourlyGoReady", "GUImanager.hourlyGoWait"));
    }

    [Fact]
    public void HourlyBonusOfflineNeedsInternetAndPaysNothing()
    {
        // A scene built offline shows the need-internet state. Claiming then pays nothing: coins
        // stay at 50 and the wait popup opens.
        Build(false);
        Run("wait 0.1");
        Assert.Equal("active inactive", Shows("GUImanager.hourlyGoNeedInternet", "GUImanager.hourlyGoReady"));
        Run("call GUImanager.EarnHourlyReward");
        Assert.Equal("50 active", Shows("GUImanager.cointCountPlayerHasText", "GUImanager.popUpHourlyBonusWait"));
    }

    [Fact]
    public void CloudMergeKeepsTheLongerValidUnlocksAndNoAdsOnlyGoesOn()
    {
        Items.unlockedPrimativeSkins = "0_1_2_";
        // The shorter cloud value 0_1_ loses to the local 0_1_2_, which is also written back to
        // the store.
        Run("cloud pre_miumS_kins01 0_1_");
        Assert.Equal("0_1_2_ 0_1_2_", Items.unlockedPrimativeSkins + " " + iCloudManager.GetStored("pre_miumS_kins01"));
        // 9_1_2_3_ is longer but is rejected, so the local value stays and is stored again.
        Run("cloud pre_miumS_kins01 9_1_2_3_");
        Assert.Equal("0_1_2_ 0_1_2_", Items.unlockedPrimativeSkins + " " + iCloudManager.GetStored("pre_miumS_kins01"));
        iCloudManager.Instance.setString("vet_erabS_kins01", "1_2_3_");
        Run("call iCloudUse.RestoreSkins");
        // Restoring from a stored veteran list of 1_2_3_ leaves 0_ both locally and in the store.
        Assert.Equal("0_ 0_", Items.unlockedExperienceSkins + " " + iCloudManager.GetStored("vet_erabS_kins01"));

        Items.IsNoAds = true;
        // No-ads only goes on. A cloud 0 does not switch it off locally, and the store is set back
        // to 1.
        Run("cloud noa_ds 0");
        Assert.Equal("1", iCloudManager.GetStored("noa_ds"));
        Items.IsNoAds = false;
        iCloudManager.Instance.setString("noa_ds", "1");
        Run("call iCloudUse.RestoreSkins");
        Assert.True(Items.IsNoAds);
    }

    [Fact]
    public void ApprovedPurchasePaysItsPackAndRemovesAds()
    {
        // The purchasing stub approves every purchase in this test.
        UnityPurchasing.approvePurchases = true;
        int[] packs = { 600, 1300, 4200, 9500, 20000, 56000 };
        for (int i = 0; i < 6; i++)
        {
            Items.coinCountPlayerHas = 0;
            Items.IsNoAds = false;
            // Pack n, from 1 to 6, pays packs[n-1] coins, and any purchase turns ads off.
            Run("call InappController.BuyConsumable " + (i + 1));
            Assert.Equal(packs[i], Items.coinCountPlayerHas);
            Assert.True(Items.IsNoAds);
        }
    }

    [Fact]
    public void RatePromptFromTheThirdLaunchOncePerLaunchUntilAnswered()
    {
        // Counts rate dialogs across two game overs in one launch. At most one is expected per
        // launch.
        int DialogsOnTwoGameOvers()
        {
            logs.Clear();
            Run("call OpenController.GameOver");
            Run("call OpenController.GameOver");
            return logs.Count(l => l.StartsWith("Rate dialog"));
        }
        Assert.Equal(0, DialogsOnTwoGameOvers());
        Build();
        // Launches one and two show no dialog.
        Assert.Equal(0, DialogsOnTwoGameOvers());
        Build();
        Assert.Equal(1, DialogsOnTwoGameOvers()); // answered "remind"
        Build();
        // The answer for the next dialog is set to RATED. The dialog still shows once in this
        // launch, and no launch after it shows one.
        Run("rate RATED");
        Assert.Equal(1, DialogsOnTwoGameOvers());
        Build();
        Assert.Equal(0, DialogsOnTwoGameOvers());
    }

    [Fact]
    public void MissionStaysDoneUntilTheNextDay()
    {
        // The completion is stored, so the rebuilt scene opens the panel with no description and a
        // countdown starting at 23 hours.
        Run("wait 0.1");
        Run("call MissionControl.MissionCompleted");
        Build();
        Run("wait 0.1");
        Run("call MissionControl.OpenPanel");
        Run("wait 0.1");
        Assert.Equal("", Show("MissionControl.description"));
        Assert.StartsWith("Remaining time for new mission: 23:", Show("MissionControl.timeText"));

        // A completion date one day and one minute back makes the next launch assign a fresh
        // mission: Kill 1 enemies, not yet done.
        PlayerPrefs.SetString("LastMissionDate", DateTime.Now.AddDays(-1).AddMinutes(-1).ToString());
        Build();
        Run("wait 0.1");
        Assert.Equal("Kill 1 enemies False", Show("MissionControl.description") + " " + Show("MissionControl.IsCompleted"));
    }

    [Fact]
    public void InterstitialAtMostEvery90SecondsAndNeverWithoutAds()
    {
        // Waits, asks for an interstitial, and returns the running total of interstitials shown.
        int ShownAfter(float seconds)
        {
            Run("wait " + seconds);
            Run("call adController.ShowAd");
            return logs.Count(l => l == "Heyzap: interstitial shown");
        }
        Assert.Equal(0, ShownAfter(89));
        // At 89 s it is too early; at 91 s one shows; 89 s after that it is too early again. With
        // no-ads on, none shows even after 91 s.
        Assert.Equal(1, ShownAfter(2));
        Assert.Equal(1, ShownAfter(89));
        Items.IsNoAds = true;
        Assert.Equal(1, ShownAfter(2));
    }

    [Fact]
    public void ResumeCancelsRemindersWhenOnlyDailyIsPermitted()
    {
        // With only daily permission granted, a pause and resume must cancel the notification with
        // id 1.
        Run("call NotificationManager.YesForDailyPermission");
        Run("pause");
        Run("resume");
        Assert.Contains(logs, l => l.Contains("cancelLocalNotification(1)"));
    }
}
