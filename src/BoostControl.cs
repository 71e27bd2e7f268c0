using System;
using UnityEngine;

/// <summary>
/// Double mass and double XP boosts: one round's worth from a rewarded video, or an owned hourly
/// (1) or daily (2) booster while it runs, from its start to its end date by the server clock.
/// Also the more-mass flags and popup of a rush-round respawn.
/// </summary>
public class BoostControl : MonoBehaviour
{
    public static BoostControl instance;

    public GameObject mass1use, xp1use, mass2use, xp2use;
    public GameObject moreMassPopUp;
    public bool canUseMoreMass1, canUseMoreMass2;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SetMass1Visuals(mass1use);
        SetXp1Visuals(xp1use);
        SetMass2Visuals(mass2use);
        SetXp2Visuals(xp2use);
    }

    public bool IsDoubleMassWithVideo()
    {
        return Items.hasMassOneShotBoost;
    }

    public bool IsDoubleXPWithVideo()
    {
        return Items.hasXpOneShotBoost;
    }

    public void SetMassOneShot(bool used)
    {
        Items.hasMassOneShotBoost = !used;
    }

    public void SetXpOneShot(bool used)
    {
        Items.hasXpOneShotBoost = !used;
    }

    /// <summary>
    /// A started booster whose end date is past is no longer owned nor started; without the
    /// server time no booster counts.
    /// </summary>
    public bool IsDoubleMassWithBoost()
    {
        DateTime now = ServerTime();
        if (Items.isMass1BoostUsed && DateTime.Parse(Items.endOfMass1BoostDate) <= now)
            Items.hasMass1Boost = Items.isMass1BoostUsed = false;
        if (Items.isMass2BoostUsed && DateTime.Parse(Items.endOfMass2BoostDate) <= now)
            Items.hasMass2Boost = Items.isMass2BoostUsed = false;
        return now != DateTime.MinValue && (Items.isMass1BoostUsed || Items.isMass2BoostUsed);
    }

    public bool IsDoubleXPWithBoost()
    {
        DateTime now = ServerTime();
        if (Items.isXp1BoostUsed && DateTime.Parse(Items.endOfXp1BoostDate) <= now)
            Items.hasXp1Boost = Items.isXp1BoostUsed = false;
        if (Items.isXp2BoostUsed && DateTime.Parse(Items.endOfXp2BoostDate) <= now)
            Items.hasXp2Boost = Items.isXp2BoostUsed = false;
        return now != DateTime.MinValue && (Items.isXp1BoostUsed || Items.isXp2BoostUsed);
    }

    /// <summary>
    /// The use buttons: each starts its owned booster for an hour (1) or a day (2) from the server
    /// time; nothing starts without it.
    /// </summary>
    public void UseMass1Boost()
    {
        TimeManager.instance.GetServerDate((now) => {
            if (now == DateTime.MinValue) return;
            Items.isMass1BoostUsed = true;
            Items.endOfMass1BoostDate = now.AddHours(1).ToString();
            SetMass1Visuals(mass1use);
        });
    }

    public void UseXp1Boost()
    {
        TimeManager.instance.GetServerDate((now) => {
            if (now == DateTime.MinValue) return;
            Items.isXp1BoostUsed = true;
            Items.endOfXp1BoostDate = now.AddHours(1).ToString();
            SetXp1Visuals(xp1use);
        });
    }

    public void UseMass2Boost()
    {
        TimeManager.instance.GetServerDate((now) => {
            if (now == DateTime.MinValue) return;
            Items.isMass2BoostUsed = true;
            Items.endOfMass2BoostDate = now.AddDays(1).ToString();
            SetMass2Visuals(mass2use);
        });
    }

    public void UseXp2Boost()
    {
        TimeManager.instance.GetServerDate((now) => {
            if (now == DateTime.MinValue) return;
            Items.isXp2BoostUsed = true;
            Items.endOfXp2BoostDate = now.AddDays(1).ToString();
            SetXp2Visuals(xp2use);
        });
    }

    /// <summary>
    /// Each use button shows while its booster is owned and not started.
    /// </summary>
    public void SetMass1Visuals(GameObject useButton)
    {
        useButton.SetActive(Items.hasMass1Boost && !Items.isMass1BoostUsed);
    }

    public void SetXp1Visuals(GameObject useButton)
    {
        useButton.SetActive(Items.hasXp1Boost && !Items.isXp1BoostUsed);
    }

    public void SetMass2Visuals(GameObject useButton)
    {
        useButton.SetActive(Items.hasMass2Boost && !Items.isMass2BoostUsed);
    }

    public void SetXp2Visuals(GameObject useButton)
    {
        useButton.SetActive(Items.hasXp2Boost && !Items.isXp2BoostUsed);
    }

    public void OpenMoreMassInGamePopUp(bool open)
    {
        moreMassPopUp.SetActive(open);
    }

    /// <summary>
    /// The server time as TimeManager keeps it, DateTime.MinValue when there is none.
    /// </summary>
    private DateTime ServerTime()
    {
        DateTime now = DateTime.MinValue;
        TimeManager.instance.GetServerDate((d) => now = d);
        return now;
    }
}
