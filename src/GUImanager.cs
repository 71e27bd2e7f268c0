/*
 * Drives the game's menu and in-game interface: it swaps the main menu and in-game screens,
 * animates earned XP, and opens and fills the level-up, free-video, hourly-bonus, coin, rush-mode
 * results and mission-reward popups. Most public methods are called from outside with fresh
 * values, and several also change the shared coin count and booster flags on Items while showing
 * the result. Popups that must block the screen switch on panelToNoClick, and CloseAllPopUps hides
 * that panel with the popups. Scene references all come from the Inspector, so every field must be
 * assigned before Start runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;



public class GUImanager : MonoBehaviour
{

    public GameObject InGameUI, MainMenuUI;
    public Text currentInterXpText, nextXpLevelText, currentXpLevelText, earnedXpText;
    public Image currentInterXpProgresImage;
    public GameObject earnedXpGo, popUpxpLevelReached;

    public Text reachedXpLevelText, nextXPSkinText, rewordForNewXpLevelText;

    public Image newxtXpSkinImage;
    /// <summary>
    /// Five progress markers toward the next XP skin; ShowXpLevelReachedPopUp indexes 0 to 4, so
    /// the list needs at least five entries.
    /// </summary>
    public List<Image> newSkinProgresImages;
    public Color newSkinProgresPassiveColor, newSkinProgresActiveColor;
    public GameObject nextSkinGos;

    public GameObject xpLevelStarImage, closeBtnLevelReached;
    public Image earnedSkinImage;


    public Text cointCountPlayerHasText, coinCountOnSkinManagerText, coinCountOnCoinPanelText, coinCountOnXpBoosterText, coinCountOnMassBoosterText,
                coinCountOnRushModeStar, coinCountOnShopPanel;


    public ParticleSystem coinParticle;
    public GameObject panelToNoClick;

    public GameObject popUpWatchFreeVideo, popUpAfterFreeVideo;
    public ParticleSystem coinParticleAfterVideo;


    public GameObject popUpHourlyBonus, hourlyGoReady, hourlyGoWait, popUpHourlyBonusWait, hourlyGoNeedInternet;
    public ParticleSystem coinParticleHourly;

    public Text hourlyRemainingTimeText, hourlyRemainingTimeTextOnPopUp;


    public GameObject coinPanel, coinTitleGO, notEnoughCoinTitleGO;


    public Text yourScore, eatenMass, eatenEnemy, survivalTime;

    public GameObject statisticsPopUp;

    // Time rush

    public Text timeText;
    public Text scoreTextInTimeMode, scoreTextInClassicMode;

    public GameObject uiInClassicMode, uiInTimeMode;
    public Text rankTxtOnEndOfRushMode;

    // Mission 
    public GameObject missionRewardPanel;
    public MissionRewards rewards;
    public Text rewardText;
    public GameObject rewardVisualMass1, rewardVisualMass2, rewardVisualXP1, rewardVisualXP2, rewardVisualGold;

    // NotServerConnect
    public GameObject restoreBtn1, restoreBtn2;

    // StartGamePanel
    public GameObject startClassicWithBoostPanel;
    public Image startClassicModeTimerImage;

    public GameObject rushModePanel, rushModeEndPanel;
    public Text top10UserNames, playerOrderText;

    public GameObject hourlyNotifPopup, missionNotifPopUp;


    /// <summary>
    /// Starts in the main menu with every popup, the blocker panel, the statistics popup and both
    /// restore buttons hidden.
    /// </summary>
    void Start()
    {
        restoreBtn1.SetActive(false);
        restoreBtn2.SetActive(false);

        statisticsPopUp.SetActive(false);

        SetMenuUI(true, false);

        earnedXpGo.SetActive(false);

        CloseAllPopUps();

        Items.coinCountPlayerHas = Items.coinCountPlayerHas;
    }

    /// <summary>
    /// Parameterless overload that opens the in-game interface, usable where a call cannot pass
    /// arguments.
    /// </summary>
    public void SetMenuUI()
    {
        SetMenuUI(false);
    }
    /// <summary>
    /// isOpen true shows the main menu and hides the in-game UI; false does the reverse, so exactly
    /// one of the two roots is active afterwards.
    /// </summary>
    public void SetMenuUI(bool isOpen, bool withVideo = false)
    {
        
        if (isOpen)
        {
            InGameUI.SetActive(false);
            MainMenuUI.SetActive(true);
        }
        else
        {
            InGameUI.SetActive(true);
            MainMenuUI.SetActive(false);
        }
    }

    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine; it takes about 3.7 seconds in all. The
    /// label pops in over 0.4 s, flies to 3 units below the parent of nextXpLevelText while
    /// shrinking to 0.6 scale, and only after it lands does the XP manager print its progress
    /// values, so the bar updates when the label arrives.
    /// </summary>
    public IEnumerator PlayEarnedXPAnim(string earnedXP)
    {
        earnedXpGo.transform.localScale = Vector3.zero;
        earnedXpGo.transform.localPosition = Vector3.zero;

        earnedXpText.text = "+ " + earnedXP + " XP";
        earnedXpGo.SetActive(true);

        iTween.ScaleTo(earnedXpGo, Vector3.one, 0.4f);
        yield return new WaitForSeconds(1f);



        iTween.MoveTo(earnedXpGo, nextXpLevelText.transform.parent.position + new Vector3(0, -3, 0), 1f);
        iTween.ScaleTo(earnedXpGo, new Vector3(0.6f, 0.6f, 0.6f), 1f);

        yield return new WaitForSeconds(1.2f);
        GameManager.instance.xpManager.PrintXpProgressValues();

        yield return new WaitForSeconds(1.5f);
        earnedXpGo.SetActive(false);
    }


    /// <summary>
    /// Blocks input, awards a fixed 50 coins and fills the popup. For level 12: the next skin level
    /// is (12/5+1)*5 = 15, 12%5 = 2 markers light up, and skin index 12/5 = 2 is previewed. With
    /// withNewSkin at level 10, the earned skin is index 10/5-1 = 1 and the star is hidden in its
    /// place.
    /// </summary>
    public void ShowXpLevelReachedPopUp(int reachedXpLevel, bool withNewSkin)
    {

        panelToNoClick.SetActive(true);

        xpLevelStarImage.SetActive(!withNewSkin);
        earnedSkinImage.gameObject.SetActive(withNewSkin);

        reachedXpLevelText.text = reachedXpLevel.ToString();
        rewordForNewXpLevelText.text = 50.ToString();
        Items.coinCountPlayerHas += 50;

        nextXPSkinText.text = ((reachedXpLevel / 5 + 1) * 5).ToString();
        int countOfForNextSkin = reachedXpLevel % 5;
        

        for(int i = 0; i < 5; i++)
        {
            if (i < countOfForNextSkin)
                newSkinProgresImages[i].color = newSkinProgresActiveColor;
            else
                newSkinProgresImages[i].color = newSkinProgresPassiveColor;
           
        }
        newxtXpSkinImage.sprite = GameManager.instance.skinManager.xpSkinSprites[reachedXpLevel / 5];
        newxtXpSkinImage.color = GameManager.instance.skinManager.xpSkinPrefabs[reachedXpLevel / 5].GetComponent<SpriteRenderer>().color;

        if (withNewSkin)
        {
            earnedSkinImage.sprite = GameManager.instance.skinManager.xpSkinSprites[reachedXpLevel / 5 - 1];
            earnedSkinImage.color = GameManager.instance.skinManager.xpSkinPrefabs[reachedXpLevel / 5 - 1].GetComponent<SpriteRenderer>().color;
        }
        // From level 100 on the whole next-skin group is hidden.
        if (reachedXpLevel >= 100)
        {
            nextSkinGos.SetActive(false);
        } 

        // The close button stays hidden until PlayCoinParticle runs one second later, so the popup
        // cannot be dismissed before the coin effect starts.
        closeBtnLevelReached.SetActive(false);
        popUpxpLevelReached.SetActive(true);


        // Invoked by name, so renaming PlayCoinParticle silently stops both the particles and the
        // close button.
        Invoke("PlayCoinParticle", 1f);
    }

    /// <summary>
    /// Also hides the input blocker, which every popup here turns on.
    /// </summary>
    void CloseAllPopUps()
    {
        panelToNoClick.SetActive(false);

        popUpxpLevelReached.SetActive(false);
        popUpAfterFreeVideo.SetActive(false);
        popUpWatchFreeVideo.SetActive(false);
        popUpHourlyBonus.SetActive(false);
        popUpHourlyBonusWait.SetActive(false);
    }

    void PlayCoinParticle()
    {
        coinParticle.Play();
        closeBtnLevelReached.SetActive(true);
    }



    /// <summary>
    /// Under three shows, this opens the free-video offer popup and blocks input; from the third on
    /// it only logs a message.
    /// </summary>
    public void WatchRewardVideo()
    {
        if (Items.watchFreeVideoShowCount < 3)
        {
            popUpWatchFreeVideo.gameObject.SetActive(true);

            panelToNoClick.SetActive(true);
        }
        else
        {
            Debug.Log("video gösterimi başlat");
        }
    }

    /// <summary>
    /// Grants a flat 10 coins and shows the follow-up popup with its particle effect.
    /// </summary>
    public void EndOfRewardedVideo()
    {
        panelToNoClick.SetActive(true);
        popUpAfterFreeVideo.SetActive(true);
        coinParticleAfterVideo.Play();

        Items.coinCountPlayerHas += 10;
    }




    /// <summary>
    /// The blocker goes up in both branches. When the bonus is ready it grants 25 coins and then
    /// marks the bonus used, so a second call takes the wait branch; each click is logged with
    /// whether the bonus was granted.
    /// </summary>
    public void EarnHourlyReward()
    {
        panelToNoClick.SetActive(true);
        if (GameManager.instance.hourlyBonus.isAvailable)
        {
            popUpHourlyBonus.SetActive(true);
            coinParticleHourly.Play();
            Items.coinCountPlayerHas += 25;

            GameManager.instance.hourlyBonus.BonusUsed();
            AnalyticLogManager.HourlyBonusClick(true);
        }
        else
        {
            popUpHourlyBonusWait.SetActive(true);
            AnalyticLogManager.HourlyBonusClick(false);
        }
    }

    /// <summary>
    /// Connection is tested first, so a disconnected state shows the need-internet marker even if
    /// the bonus is available. The pulsing animation on the markers' parent plays only in the ready
    /// state.
    /// </summary>
    public void SetHourlyBonusVisual()
    {
        if (!GameManager.instance.hourlyBonus.isConnected)
        {
            hourlyGoReady.SetActive(false);
            hourlyGoWait.SetActive(false);
            hourlyGoNeedInternet.SetActive(true);
            hourlyGoReady.transform.parent.GetComponent<Animation>().Stop();
        }
        else if (GameManager.instance.hourlyBonus.isAvailable)
        {
            hourlyGoReady.SetActive(true);
            hourlyGoWait.SetActive(false);
            hourlyGoNeedInternet.SetActive(false);
            hourlyGoReady.transform.parent.GetComponent<Animation>().Play();
        }
        else
        {
            hourlyGoReady.SetActive(false);
            hourlyGoWait.SetActive(true);
            hourlyGoNeedInternet.SetActive(false);
            hourlyGoReady.transform.parent.GetComponent<Animation>().Stop();
        }

        
    }

    /// <summary>
    /// Same result as the disconnected branch of SetHourlyBonusVisual, without reading the bonus
    /// state.
    /// </summary>
    public void SetHourlyBonusVisualNoConnection()
    {
        hourlyGoReady.SetActive(false);
        hourlyGoWait.SetActive(false);
        hourlyGoNeedInternet.SetActive(true);
        hourlyGoReady.transform.parent.GetComponent<Animation>().Stop();
    }

    /// <summary>
    /// Swaps the coin panel's normal title for the not-enough-coins title before opening it.
    /// </summary>
    public void OpenCoinPanelNotEnoughCoin()
    {
        notEnoughCoinTitleGO.SetActive(true);
        coinTitleGO.SetActive(false);
        coinPanel.SetActive(true);
    }


    public void CloseRushModeStart()
    {
        rushModePanel.SetActive(false);
    }

    /// <summary>
    /// Each player's bodyMass is truncated to an int by the cast, so 12.9 becomes 12.
    /// </summary>
    public void SetRushModeEndPanel(List<Player> allPlayers)
    {

        List<PlayerInfo> allPlayerInfo = new List<PlayerInfo>();

        for (int i = 0; i < allPlayers.Count; i++)
        {
            Player player = allPlayers[i];
            PlayerInfo info = new PlayerInfo(player.Name, (int)player.bodyMass, player.IsPlayer());
            allPlayerInfo.Add(info);

        }

        // Order comes from PlayerInfo's own comparison; the rank shown below is the position in
        // this sorted list.
        allPlayerInfo.Sort();

        top10UserNames.text = string.Empty;

        // Only the first ten names are listed, each followed by a newline. The local player's rank
        // is one-based, so index 0 shows "You ranked: 1", and that player is ranked even when
        // outside the top ten. If no entry is the player, the old rank text stays.
        for (int i = 0; i < allPlayerInfo.Count; i++)
        {
            PlayerInfo info = allPlayerInfo[i];
            if (i < 10)
                top10UserNames.text += info.username + "\n";

            if (info.isPlayer)
                playerOrderText.text = "You ranked: " + (i + 1);
        }
        rushModeEndPanel.SetActive(true);
    }


    /// <summary>
    /// The reward is granted and its text and visual set before the panel becomes visible.
    /// </summary>
    public void SetMissionRewardPanel()
    {

        GiveReward();

        missionRewardPanel.SetActive(true);
    }

    void GiveReward()
    {

        // The reward is chosen by the current mission index read from the MissionControl on the
        // same GameObject.
        Rewards currentReward = rewards.GetCurrentReward(GetComponent<MissionControl>().missions.GetCurrentMissionIndex());

        switch (currentReward.rewardType)
        {
            case RewardTypes.Gold:

                rewardText.text = "got " + currentReward.value + " golds";

                Items.coinCountPlayerHas += currentReward.value;

                ShowRewardVisual(rewardVisualGold);
                break;
            // A booster the player already owns is turned into gold instead: 100 for hourly
            // boosters, 500 for daily ones. Otherwise the ownership flag is set and BoostControl
            // refreshes that booster's visuals with its current use value.
            case RewardTypes.HourlyMass:

                if (!Items.hasMass1Boost)
                {
                    rewardText.text = "got hourly mass booster";

                    Items.hasMass1Boost = true;

                    ShowRewardVisual(rewardVisualMass1);

                    
                    BoostControl.instance.SetMass1Visuals(BoostControl.instance.mass1use);
                }
                else
                {
                    rewardText.text = "got " + 100 + " golds";
                    Items.coinCountPlayerHas += 100;
                    ShowRewardVisual(rewardVisualGold);
                }
                break;
            case RewardTypes.HourlyXp:
                if (!Items.hasXp1Boost)
                {
                    rewardText.text = "got hourly xp booster";

                    Items.hasXp1Boost = true;

                    ShowRewardVisual(rewardVisualXP1);

                    BoostControl.instance.SetXp1Visuals(BoostControl.instance.xp1use);
                }
                else
                {
                    rewardText.text = "got " + 100 + " golds";
                    Items.coinCountPlayerHas += 100;
                    ShowRewardVisual(rewardVisualGold);
                }
                break;
            case RewardTypes.DailyMass:
                if (!Items.hasMass2Boost)
                {
                    rewardText.text = "got daily mass booster";

                    Items.hasMass2Boost = true;

                    ShowRewardVisual(rewardVisualMass2);

                    BoostControl.instance.SetMass2Visuals(BoostControl.instance.mass2use);
                }
                else
                {
                    rewardText.text = "got " + 500 + " golds";
                    Items.coinCountPlayerHas += 500;
                    ShowRewardVisual(rewardVisualGold);
                }
                break;
            case RewardTypes.DailyXp:
                if (!Items.hasXp2Boost)
                {
                    rewardText.text = "got daily xp booster";

                    Items.hasXp2Boost = true;

                    ShowRewardVisual(rewardVisualXP2);

                    BoostControl.instance.SetXp2Visuals(BoostControl.instance.xp2use);
                }
                else
                {
                    rewardText.text = "got " + 500 + " golds";
                    Items.coinCountPlayerHas += 500;
                    ShowRewardVisual(rewardVisualGold);
                }
                break;
            // An unknown reward type grants nothing and leaves the text and visual from the
            // previous reward.
            default:
                break;
        }

    }
    /// <summary>
    /// Hides all five reward visuals first so only the given one is left showing.
    /// </summary>
    void ShowRewardVisual(GameObject activeVisual)
    {
        rewardVisualMass1.SetActive(false);
        rewardVisualMass2.SetActive(false);
        rewardVisualXP1.SetActive(false);
        rewardVisualXP2.SetActive(false);
        rewardVisualGold.SetActive(false);

        activeVisual.SetActive(true);
    }


    /// <summary>
    /// A reminder opens only while permission has not been asked for that kind and its refusal
    /// count is below 1.
    /// </summary>
    public void OpenReminder(bool isHourly)
    {

        if (isHourly)
        {
            if (!Items.NotificationPermitionAskedForHour && Items.NoCountForHourlyNotification < 1)
                hourlyNotifPopup.SetActive(true);
        }
        else
        {
            if (!Items.NotificationPermitionAskedForDay && Items.NoCountForDailyNotification < 1)
                missionNotifPopUp.SetActive(true);
        }
    }
}
