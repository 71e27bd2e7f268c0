/*
 * Tracks one match's kills and eaten pellets, turns them and the survival time into experience at
 * the end, and folds that into the saved level and in-level XP held in Items. Start loads a
 * per-level XP table. ResetValuesForStart must run at match start, because CalculateXPtoAdd adds
 * onto earnedXP and measures time from gameStartTime. A level-up unlocks veteran skins every five
 * levels and refreshes the progress UI; otherwise only the earned XP animation plays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class XpManager : MonoBehaviour
{
    private int _killCount = 0;
    private int _eatableCount = 0;
    private int _ejectedEatableCount = 0;

 
    float gameStartTime;
    public int earnedXP = 0;

    TextAsset xpLimitsAsset;
    string[] xpLimitsArray;
    public List<int> xpLevelLimits;


   public int KillCount {
	get { return _killCount; } 
		private set { _killCount = value; } 
	}

	public int EatableCount {
		get { return _eatableCount; } 
		private set { _eatableCount = value; } 
	}

	public int EjectedCount {
		get { return _ejectedEatableCount; } 
		private set { _ejectedEatableCount = value; } 
	}


    // Use this for initialization
    void Start()
    {
        // Each line of the XPlimits text must hold one integer, since int.Parse throws on anything
        // else; entry i is the XP needed to leave level i.
        xpLimitsAsset = Resources.Load("XPlimits") as TextAsset;
        xpLimitsArray = xpLimitsAsset.text.Split(new char[] { '\n' });
        for (int i = 0; i < xpLimitsArray.Length; i++)
        {
            xpLevelLimits.Add(int.Parse(xpLimitsArray[i]));
        }
        PrintXpProgressValues();
    }

    public void ResetValuesForStart()
    {
        _killCount = 0;
        _eatableCount = 0;
        _ejectedEatableCount = 0;
        gameStartTime = Time.time;
        earnedXP = 0;
    }

	public  void AddKill()
	{
		_killCount += 1;
	}

	public  void AddEatableMass()
	{
		_eatableCount += 1;
	}

    /// <summary>
    /// Example: 40 s, 100 eaten, 0 ejected, 1 kill: 24 + 15 + 0 + 20 = 59, doubled to 118 when
    /// isDouble.
    /// </summary>
    public void CalculateXPtoAdd(bool isDouble = false)
    {
        float finishVal = Time.time - gameStartTime;
        GameManager.instance.guiManager.statisticsPopUp.SetActive(true);
        GameManager.instance.guiManager.eatenMass.text = (_eatableCount + _ejectedEatableCount).ToString();
        GameManager.instance.guiManager.eatenEnemy.text = KillCount.ToString();
        GameManager.instance.guiManager.survivalTime.text = ((int)finishVal).ToString() + " sec.";
        AnalyticLogManager.ClassicSurviveTime((int)finishVal);
        AnalyticLogManager.ClassicKillCount(KillCount);
        earnedXP += (int)(finishVal * 0.6f);
        // The eaten and ejected rates step up with survival time, in bands under 10, 30 and 60
        // seconds. Each term is cut to an int on its own, so 25 s with 50 eaten gives 15 + 5.
        earnedXP += (int)(_eatableCount * (finishVal < 10 ? 0 : finishVal < 30 ? 0.1f : finishVal < 60 ? 0.15f : 0.2f));
        earnedXP += (int)(_ejectedEatableCount * (finishVal < 10 ? 0 : finishVal < 30 ? 0.02f : finishVal < 60 ? 0.04f : 0.08f));
        earnedXP += _killCount * 20;
        if (isDouble)
            earnedXP *= 2;

        Items.currentInterXp += earnedXP;
        CalculateXPlevel();
    }

    public void CalculateXPlevel()
    {

        // A level-up needs strictly more XP than the limit. The loop then carries the rest over
        // level by level: level 2 with limits 100, 150, 200 and 260 XP ends on level 4 with 10.
        if (Items.currentInterXp > xpLevelLimits[Items.currentXpLevel])
        {
            int remainXp = Items.currentInterXp;
            int sum = 0;
            while (remainXp > xpLevelLimits[sum + Items.currentXpLevel])
            {
                remainXp -= xpLevelLimits[sum + Items.currentXpLevel];
                sum += 1;
            }
            Items.currentInterXp = remainXp;
            Items.currentXpLevel += sum;
            if (sum > 0)
            {
                AnalyticLogManager.UserLevels(Items.currentXpLevel);
            }

            CheckNewExperienceSkins();
            PrintXpProgressValues();
        }
        else
        {
            StartCoroutine(GameManager.instance.guiManager.PlayEarnedXPAnim(earnedXP.ToString()));
        }


    }

    void CheckNewExperienceSkins()
    {

        if (!Items.unlockedExperienceSkins.Contains((Items.currentXpLevel / 5).ToString()))
        {
            // Level / 5 is the number of veteran skins earned, so level 12 grants ids 1 and 2.
            // Each missing id is appended with a trailing underscore to keep the
            // underscore-bracketed format.
            for (int i = 1; i < Items.currentXpLevel / 5 + 1; i++)
            {
                if (!Items.unlockedExperienceSkins.Contains("_" + i.ToString() +"_"))
                {
                    Items.unlockedExperienceSkins += i.ToString() + "_";
                    AnalyticLogManager.UnlockVeteranSkin(i);

                }
      
            }

            GameManager.instance.guiManager.ShowXpLevelReachedPopUp(Items.currentXpLevel, true);
            // Switches to the newest veteran skin, whose id is level / 5.
            GameManager.instance.skinManager.ChangeMySkinWithRecentUnlockedXpSkin(Items.currentXpLevel / 5);
        }
        else
        {
            GameManager.instance.guiManager.ShowXpLevelReachedPopUp(Items.currentXpLevel, false);
        }
  
    }

    public void PrintXpProgressValues()
    {
        GameManager.instance.guiManager.currentInterXpText.text = Items.currentInterXp.ToString();
        GameManager.instance.guiManager.nextXpLevelText.text = xpLevelLimits[Items.currentXpLevel].ToString();
        GameManager.instance.guiManager.currentXpLevelText.text = Items.currentXpLevel.ToString();
        // The cast to float avoids integer division, so 30 of 120 fills a quarter of the bar
        // instead of nothing.
        GameManager.instance.guiManager.currentInterXpProgresImage.fillAmount = (float)Items.currentInterXp / xpLevelLimits[Items.currentXpLevel];
    }
}
