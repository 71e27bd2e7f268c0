/*
 * Tracks the hourly bonus cooldown against server time. CheckBonusAvailable fetches the server
 * date and compares it with the stored next-bonus date in Items to set isAvailable and
 * remainingSecond. While connected and waiting, Update counts down and writes mm:ss text to two
 * labels. BonusUsed stores the server time plus 60 minutes and rechecks; the check also runs
 * whenever TimeManager raises onTimeSet.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HourlyBonus : MonoBehaviour {

    public bool isAvailable = true;
    public bool isRendered = true;
    public bool isConnected;

    private TimeSpan ts = new TimeSpan();
    private System.DateTime serverTime;
    /// <summary>
    /// Static, so the countdown value is shared across instances; it is set only when the stored
    /// date lies in the future.
    /// </summary>
    public static double remainingSecond;

    /// <summary>
    /// Starts unavailable and offline until the first server-time callback.
    /// </summary>
    private void Start() {
        isAvailable = false;
        isConnected = false;
        GameManager.instance.guiManager.SetHourlyBonusVisual();
        TimeManager.onTimeSet += TimeManager_onTimeSet;
    }

    private void OnDestroy() {
        TimeManager.onTimeSet -= TimeManager_onTimeSet;
    }

    void TimeManager_onTimeSet(System.DateTime time) {
        CheckBonusAvailable();
    }

    /// <summary>
    /// On pause only the visual changes to no-connection; the flags stay as they were.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            GameManager.instance.guiManager.SetHourlyBonusVisualNoConnection();
        }
    }

    private void Update() {
        if (!isRendered) { return; }
        if (isAvailable) { return; }
        if (!isConnected) { return; }
        remainingSecond -= Time.deltaTime;

        var remainingText = SecondToText();

        GameManager.instance.guiManager.hourlyRemainingTimeText.text = remainingText;
        GameManager.instance.guiManager.hourlyRemainingTimeTextOnPopUp.text = remainingText;

        if (remainingSecond <= 0) {
            isAvailable = true;
            GameManager.instance.guiManager.SetHourlyBonusVisual();
        }
    }

    /// <summary>
    /// Hours are subtracted but not printed; for example 3725 s gives "02m : 05s".
    /// </summary>
    private string SecondToText() {
        int hour = (int)remainingSecond / 3600;
        int minute = (int)(remainingSecond - (hour*3600)) / 60;
        int second = (int)remainingSecond - 3600*hour - 60*minute;
        return (minute > 9 ? minute.ToString() : ("0" + minute.ToString())) + "m : " + (second > 9 ? second.ToString() : ("0" + second.ToString())) + "s";
    }

    public void BonusUsed() {
        TimeManager.instance.GetServerDate((currentServerTime) => {
            // DateTime.MinValue marks a failed fetch; in that case nothing is stored.
            if (currentServerTime != DateTime.MinValue) {
                var nextTime = currentServerTime.AddMinutes(60);
                Items.nextHourlyBonusDate = nextTime.ToString();
                Debug.Log(currentServerTime + " " + nextTime);
                CheckBonusAvailable();
            }
        });        
    }

    public void CheckBonusAvailable() {
        TimeManager.instance.GetServerDate((currentServerTime) => {
            if (currentServerTime == DateTime.MinValue) {
                isConnected = false;
                return;
            }
            isConnected = true;
            DateTime date;
            // If the stored text does not parse, the bonus stays unavailable.
            if (DateTime.TryParse(Items.nextHourlyBonusDate, out date)) {
                ts = currentServerTime.Subtract(date);
                // A negative difference means the next bonus date is still in the future.
                if (ts.TotalMinutes < 0) {
                    isAvailable = false;
                    remainingSecond = date.Subtract(currentServerTime).TotalSeconds;
                } else {
                    isAvailable = true;
                }
            } else {
                isAvailable = false;
            }
            GameManager.instance.guiManager.SetHourlyBonusVisual();
        });
    }
}
