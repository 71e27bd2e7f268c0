/*
 * Schedules local reminders when the app is paused and cancels them on resume, through
 * NotificationController. Permission answers live in Items: a yes enables that reminder kind, a no
 * only increments a counter.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour {
    public static NotificationManager instance;
    private const string LastOpenKey = "LastOpen";
    // Use this for initialization
    void Start () {
        instance = this;
	}
	
    public void YesForHourlyPermission()
    {
        Items.NotificationPermitionAskedForHour = true;
    }

    public void YesForDailyPermission()
    {
        Items.NotificationPermitionAskedForDay = true;
    }

    public void NoForDailyPermission()
    {
        Items.NoCountForDailyNotification++;
    }

    public void NoForHourlyPermission()
    {
        Items.NoCountForHourlyNotification++;
    }

    public void SetNotification(string message,int second)
    {
        NotificationController.instance.SetNotification("Snail.io", message, second);
    }

    public void CancelAllNotification()
    {
        // Skipped when neither reminder kind was allowed, since the pause handlers then schedule
        // nothing.
        if (!Items.NotificationPermitionAskedForHour && !Items.NotificationPermitionAskedForDay)
            return;
        NotificationController.instance.CancelAllNotifications();
    }


    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SetHourlyNotification();
            SetDailyNotification();
        }
        else
        {
            CancelAllNotification();
        }
    }

    private void SetHourlyNotification()
    {
        if (!Items.NotificationPermitionAskedForHour)
            return;

        // The delay is the time left on the hourly bonus, truncated to whole seconds; the daily
        // reminder uses MissionControl's countdown the same way.
        double seconds = HourlyBonus.remainingSecond;
        SetNotification("Your hourly bonus is ready", (int)seconds);
    }

    private void SetDailyNotification()
    {
        if (!Items.NotificationPermitionAskedForDay)
            return;
        double seconds = MissionControl.remainingSecond;
        SetNotification("Your daily mission is ready. Come and complete!", (int)seconds);
    }


}
