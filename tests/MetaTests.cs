/*
 * Exercises the meta-game systems around a round. Tests set state on the static Items, on the
 * stubs' host hooks or on the scene, and drive the scene with Run commands such as call, wait,
 * cloud, rate, pause and resume. They then check the text and active states read back through
 * Show, fields of Game, or captured log lines. The tests rely on the stubs' defaults: purchases
 * are unpaid, the rate dialog answers REMIND, and iCloud is signed in.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The jobs around the rounds: skins, coins, bonus, missions, ads, store, cloud, notifications, share, rate.</summary>
public class MetaTests : SceneTest
{
    /// <summary>What the screen shows at each path, space-separated.</summary>
    internal static string Shows(params string[] paths) { return string.Join(" ", paths.Select(Show)); }

    /// <summary>
    /// Starting with 5000 coins, buying premium skin 2 at the 300 its label shows leaves 4700 and
    /// selects it as premium3. Cancel falls back to the default sprite, and selecting experience
    /// skin 0 gives veteran1.
    /// </summary>
    [Fact]
    public void Skins()
    {
        Items.coinCountPlayerHas = 5000;
        Items.unlockedExperienceSkins = "0_1_";
        Build();
        Assert.Equal(20, Game.skinManager.xpSkinItems.Count);
        Assert.Equal(10, Game.skinManager.prSkinItems.Count);
        Assert.Equal("Rookie active inactive active", Shows("SkinManager.xpSkinItems[0].nameText", "SkinManager.xpSkinItems[0].useBtn", "SkinManager.xpSkinItems[0].lockedBtn", "SkinManager.xpSkinItems[1].lockedBtn"));
        Assert.Equal("Lava 300 active", Shows("SkinManager.prSkinItems[2].nameText", "SkinManager.prSkinItems[2].coinText", "SkinManager.prSkinItems[2].buyBtn"));

        Run("call SkinManager.prSkinItems[2].Buy");
        Assert.Equal("4700", Show("GUImanager.cointCountPlayerHasText"));
        Build();
        Assert.Equal("premium3 active", Shows("SkinManager.skinUIimage.sprite", "SkinManager.prSkinItems[2].cancelBtn"));
        Run("call SkinManager.prSkinItems[2].Cancel");
        Build();
        Assert.Equal("default active", Shows("SkinManager.skinUIimage.sprite", "SkinManager.prSkinItems[2].useBtn"));
        Run("call SkinManager.xpSkinItems[0].Select");
        Assert.Equal("veteran1 active", Shows("SkinManager.skinUIimage.sprite", "SkinManager.xpSkinItems[0].cancelBtn"));

        // With only 100 coins, buying premium skin 9 is refused: the count stays at 100 and the
        // coin panel opens with its not-enough-coins title.
        Items.coinCountPlayerHas = 100;
        Run("call SkinManager.prSkinItems[9].Buy");
        Assert.Equal("100 active active", Shows("GUImanager.cointCountPlayerHasText", "GUImanager.coinPanel", "GUImanager.notEnoughCoinTitleGO"));

        // ChangeSkin wraps around: -1 from veteran1 lands on veteran21, and two +1 steps return to
        // veteran1.
        Run("call SkinManager.ChangeSkin -1");
        Assert.Equal("veteran21", Show("SkinManager.skinUIimage.sprite"));
        Run("call SkinManager.ChangeSkin 1");
        Run("call SkinManager.ChangeSkin 1");
        Assert.Equal("veteran1", Show("SkinManager.skinUIimage.sprite"));

        // The rivals' head sprites must vary, with more than five distinct names among all
        // players; the names are printed if this fails.
        var rivalSkins = Game.allPlayers.Select(p => p.bodyParts[0].sprite.sprite.name).Distinct().ToList();
        Assert.True(rivalSkins.Count > 5, string.Join(",", rivalSkins));
    }

    [Fact]
    public void Coins()
    {
        // All seven coin labels start at 50, the starting count the other tests add to, and all of
        // them follow a changed Items.coinCountPlayerHas after Build.
        foreach (string label in CoinLabels) Assert.Equal("50", Show("GUImanager." + label));
        Items.coinCountPlayerHas = 777;
        Build();
        foreach (string label in CoinLabels) Assert.Equal("777", Show("GUImanager." + label));
    }

    static readonly string[] CoinLabels = { "cointCountPlayerHasText", "coinCountOnSkinManagerText", "coinCountOnCoinPanelText", "coinCountOnXpBoosterText", "coinCountOnMassBoosterText", "coinCountOnRushModeStar", "coinCountOnShopPanel" };

    [Fact]
    public void HourlyBonus()
    {
        // The hourly bonus is ready shortly after start. Claiming it adds 25 coins, taking the
        // count from 50 to 75, and opens the bonus popup.
        Run("wait 0.1");
        Assert.Equal("active", Show("GUImanager.hourlyGoReady"));
        Run("call GUImanager.EarnHourlyReward");
        Assert.Equal("75 active", Shows("GUImanager.cointCountPlayerHasText", "GUImanager.popUpHourlyBonus"));
        // Two seconds after the claim the countdown reads 59m : 5Xs, so the next bonus is an hour
        // away. A second claim during the wait adds nothing and opens the wait popup instead.
        Run("wait 2");
        Assert.Matches(@"^59m : 5\ds$", Show("GUImanager.hourlyRemainingTimeText"));
        Assert.Equal("active", Show("GUImanager.hourlyGoWait"));
        Run("call GUImanager.EarnHourlyReward");
        Assert.Equal("75 active", Shows("GUImanager.cointCountPlayerHasText", "GUImanager.popUpHourlyBonusWait"));
    }

    [Fact]
    public void DailyMission()
    {
        // The first mission asks for 10 food eaten on land. Its timer starts at 24 hours, so about
        // a second after opening the panel it reads 23:59:5X.
        Run("wait 0.1");
        Assert.Equal("Eat 10 food on land", Show("MissionControl.description"));
        Run("call MissionControl.OpenPanel");
        Run("wait 1");
        Assert.Matches(@"^Remaining time for current mission: 23:59:5\d$", Show("MissionControl.timeText"));
        // Once the panel is closed, the time text stops updating: two seconds later it reads the
        // same as before.
        Run("call MissionControl.ClosePanel");
        string shown = Show("MissionControl.timeText");
        Run("wait 2");
        Assert.Equal(shown, Show("MissionControl.timeText"));

        // Ten AddEatableMass calls in a round complete the mission. That clears the description,
        // but the reward panel is held back until the player dies; then 100 coins are paid, taking
        // the count from 50 to 150.
        Run("call GameManager.StartGame");
        for (int i = 0; i < 10; i++) Run("call XpManager.AddEatableMass");
        Run("wait 0.1");
        Assert.Equal("True  inactive", Shows("MissionControl.IsCompleted", "MissionControl.description", "GUImanager.missionRewardPanel"));
        Game.myPlayer.bodyParts[0].isDead = true; // eaten
        Run("wait 0.1");
        Assert.Equal("active got 100 golds 150", Shows("GUImanager.missionRewardPanel", "GUImanager.rewardText", "GUImanager.cointCountPlayerHasText"));
    }

    [Fact]
    public void AdsAndRewardedVideos()
    {
        // The offer panel stays shut on the first check and opens on the second. Answering yes
        // pays 15 coins (50 to 65) and closes it.
        Run("call adController.CheckAnyWatchedVideoForGold");
        Assert.Equal("inactive", Show("adController.watchVideoPanel"));
        Run("call adController.CheckAnyWatchedVideoForGold");
        Assert.Equal("active", Show("adController.watchVideoPanel"));
        Run("call adController.AnsweredYes");
        Assert.Equal("65 inactive", Shows("GUImanager.cointCountPlayerHasText", "adController.watchVideoPanel"));
        Run("call adController.FreeVideoButtonClick");
        Assert.Equal("active", Show("adController.watchVideoPanel"));

        // A reward video started from the GUI pays 10 more coins, taking the count from 65 to 75.
        Run("call GUImanager.WatchRewardVideo");
        Assert.Equal("active", Show("GUImanager.popUpWatchFreeVideo"));
        Run("call GUImanager.EndOfRewardedVideo");
        Assert.Equal("75 active", Shows("GUImanager.cointCountPlayerHasText", "GUImanager.popUpAfterFreeVideo"));
        // No video left: picking the boost on start still starts the round, without the boost.
        Run("call adController.ShowIncentivizedAdForDoubleExperienceOnStart");
        Assert.Equal(GameState.InGame, Game.gameState);
        Assert.False(Game.myPlayer.isDoubleXP);

        Build();
        // The double-experience video bought outside a round is stored as a one-shot boost in
        // Items rather than applied at once.
        Run("call adController.ShowIncentivizedAdForDoubleExperience");
        Assert.True(Items.hasXpOneShotBoost);
        Build();
        // Choosing the double-mass boost on start begins the round at 60 mass and also applies the
        // stored double-XP boost. Both one-shot flags are used up.
        Run("call adController.ShowIncentivizedAdForDoubleMassOnStart");
        Assert.Equal(GameState.InGame, Game.gameState);
        Assert.Equal(60f, Game.myPlayer.bodyMass);
        Assert.True(Game.myPlayer.isDoubleXP);
        Assert.False(Items.hasMassOneShotBoost || Items.hasXpOneShotBoost);
    }

    [Fact]
    public void InAppPurchases()
    {
        // Only packs 1 and 6 get prices. With the stub's unpaid default, buying pack 2 fails as
        // cancelled, so coins stay at 50 and ads stay on.
        UnityPurchasing.SetPrice("com.example.app.pack1", "$0.99");
        UnityPurchasing.SetPrice("com.example.app.pack6", "$49.99");
        Build();
        Run("call InappController.BuyConsumable 2");
        Assert.Contains(logs, l => l.StartsWith("OnPurchaseFailed: FAIL. Product: 'com.example.app.pack2'"));
        Assert.Equal("50 False", Show("GUImanager.cointCountPlayerHasText") + " " + Items.IsNoAds);
        // Restoring fails with the platform message, and the two prices set above show on their
        // pack labels.
        Run("call InappController.RestorePurchases");
        Assert.Contains(logs, l => l.StartsWith("RestorePurchases FAIL. Not supported on this platform"));
        Assert.Equal("$0.99 $49.99", Shows("InappController.pack1Price", "InappController.pack6Price"));
    }

    [Fact]
    public void CloudSave()
    {
        // A fresh run writes defaults to all three keys: 0_ for each skin list and 0 for no-ads.
        // Skin item i appears as i+1 in these lists.
        Assert.Equal("0_ 0_ 0", iCloudManager.GetStored("pre_miumS_kins01") + " " + iCloudManager.GetStored("vet_erabS_kins01") + " " + iCloudManager.GetStored("noa_ds"));
        Items.coinCountPlayerHas = 5000;
        Run("call SkinManager.prSkinItems[2].Buy");
        // Buying premium skin 2 adds 3_, so SetPremium01 stores 0_3_.
        Run("call iCloudUse.SetPremium01");
        Assert.Equal("0_3_", iCloudManager.GetStored("pre_miumS_kins01"));

        // A change from another device, sent through the cloud command, reaches Items at once and
        // unlocks experience skin 1. The no-ads key works the same way for IsNoAds.
        Run("cloud vet_erabS_kins01 0_1_2_");
        Assert.Equal("0_1_2_ active", Items.unlockedExperienceSkins + " " + Show("SkinManager.xpSkinItems[1].useBtn"));
        Run("cloud noa_ds 1");
        Assert.True(Items.IsNoAds);

        // Writing the store directly raises no change event, so this only takes effect when
        // RestoreSkins asks for the key: 0_3_5_ then owns premium skins 2 and 4, and skin 2 stays
        // selected.
        iCloudManager.Instance.setString("pre_miumS_kins01", "0_3_5_");
        Run("call iCloudUse.RestoreSkins");
        Assert.Equal("active active", Shows("SkinManager.prSkinItems[2].cancelBtn", "SkinManager.prSkinItems[4].useBtn"));
        // These write back what Items now holds, including the lists received from the other
        // device.
        Run("call iCloudUse.SetVeterans01");
        Run("call iCloudUse.SetNoAds");
        Assert.Equal("0_1_2_ 1", iCloudManager.GetStored("vet_erabS_kins01") + " " + iCloudManager.GetStored("noa_ds"));
    }

    [Fact]
    public void CloudWarnsAtMostTwiceWhenSignedOut()
    {
        // The stub hook is set ahead of Build, so the init result reports that the user is signed
        // out.
        iCloudManager.signedIn = false;
        Build();
        Run("call iCloudUse.SetPremium01");
        Run("call iCloudUse.SetVeterans01");
        Run("call iCloudUse.SetNoAds");
        Assert.Equal(2, logs.Count(l => l.StartsWith("Popup: RESTORE: Login to iCloud")));
    }

    [Fact]
    public void LocalNotifications()
    {
        // Before any permission is given, a pause and resume schedule nothing. After the daily
        // permission is refused, the mission reminder popup stays shut while the hourly one still
        // opens.
        Run("pause");
        Run("resume");
        Assert.DoesNotContain(logs, l => l.Contains("ScheduleLocalNotification"));
        Run("call NotificationManager.NoForDailyPermission");
        Run("call GUImanager.OpenReminder true");
        Run("call GUImanager.OpenReminder false");
        Assert.Equal("active inactive", Shows("GUImanager.hourlyNotifPopup", "GUImanager.missionNotifPopUp"));

        // With both permissions given, a pause schedules both notifications and the resume cancels
        // the two of them.
        Run("call NotificationManager.YesForHourlyPermission");
        Run("call NotificationManager.YesForDailyPermission");
        Run("pause");
        Assert.Contains(logs, l => l.Contains("ScheduleLocalNotification(Snail.io, Your hourly bonus is ready"));
        Assert.Contains(logs, l => l.Contains("ScheduleLocalNotification(Snail.io, Your daily mission is ready"));
        Run("resume");
        Assert.Equal(2, logs.Count(l => l.Contains("cancelLocalNotification")));
    }

    [Fact]
    public void Share()
    {
        // Sharing writes one PNG into the save folder a moment later. Its first four bytes are the
        // PNG signature, and the log shows the Android share intent built with that file's URI.
        Run("call ShareManager.ShareXP");
        Run("wait 0.1");
        string png = Directory.GetFiles(save, "*.png").Single();
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
        Assert.Contains(logs, l => l.Contains("Uri.parse(file://" + png + ")"));
        Assert.Contains(logs, l => l.Contains("putExtra(, I have higher XP on 'alisio')"));
        // Each share starts one activity, so the two shares log two startActivity lines.
        Run("call ShareManager.ShareRushModeEnd");
        Run("wait 0.1");
        Assert.Contains(logs, l => l.Contains("putExtra(, My good rank at Rush Mode of 'alisio')"));
        Assert.Equal(2, logs.Count(l => l.Contains("startActivity")));
    }

    [Fact]
    public void RatePrompt()
    {
        // After two builds the dialog is set to answer DECLINED. The prompt then shows once when
        // the player dies, and once it has been declined, a later GameOver does not show it again.
        Build();
        Build();
        Run("rate DECLINED");
        Run("call GameManager.StartGame");
        Game.myPlayer.bodyParts[0].isDead = true; // eaten
        Run("wait 0.1");
        Assert.Single(logs, l => l.StartsWith("Rate dialog"));
        Build();
        Run("call OpenController.GameOver");
        Assert.Single(logs, l => l.StartsWith("Rate dialog"));
    }
}
